using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Licensing
{
    internal sealed partial class CollectionTypes
    {
        // Ключи шифрования файлов лицензий выдаёт издатель; в исходниках их нет,
        // поэтому без них ни один файл лицензии не расшифровывается.
        private static readonly string primaryKey = string.Empty;
        private static readonly string alternateKey = string.Empty;
        private static readonly string encodedInput = "CyneRexLicenseIV";
        private static readonly string alternateIv = "CyneRexHardwareV";

        // Кэш значений оборудования; пока значение не прочитано (или WMI нет), оно пустое
        private static bool resourceCache03Loaded, resourceCache09Loaded, resourceCache14Loaded;
        private static string resourceCache03 = "", cachedSerial = "", cachedSystemUuid = "";
        private static bool machineNameLoaded, deviceIdLoaded, firstValueLoaded, adapterValueLoaded, biosValueLoaded;
        private static string machineNameCache = "", deviceIdCache = "", firstValueCache = "", adapterValueCache = "", biosValueCache = "";
        private static bool machineIdCached, compositeKeyCached, fallbackIdCached, boardIdCached;
        private static string cachedMachineId = "", cachedCompositeKey = "", cachedFallbackId = "", cachedBoardId = "";
        private static bool rbs7BIdvo5, rKy73MnGVl;
        private static string GQw79PuhZB = "", X5u7eAyB5N = "";

        // Источники значений оборудования
        private static string ReadPrimaryValue() => ReadFirstInstanceValue();
        private static string ReadSecondaryValue() => GetCachedBoardId();
        private static string ReadTertiaryValue() => ReadSerialNumber();
        private static string ReadMachineValue() => GetCachedMachineId();
        private static string ReadExtraValue() => ReadDeviceId();
        private static string ReadPlatformValue() => ReadMachineName();
        private static string ReadAuxiliaryValue() => ReadSerial();
        private static string ResolveDeviceId() => ReadDeviceId();
        private static string ResolveBoardId() => GetCachedBoardId();
        private static string ReadSerialSource() => ReadFilteredSerial();
        private static string ReadMachineIdHead() => ReadFirstInstanceValue();
        private static string ReadMachineIdTail() => GetCachedBoardId();
        private static string ReadCompositeKeyTail() => ReadBiosValue();
        private static string ReadFallbackSource() => QueryBiosSerial();
        private static string ReadSystemUuidSource() => GetFirstWmiValue();
        private static string f5PU4AYGdva30Q79uX5() => ReadFirstInstanceValue();
        private static string qlGPWWY2qdIIQLG3U0P() => ReadSerialNumber();
        private static string rcWMxWYyYyUDH2p2QYI() => GetCachedBoardId();
        private static string XnP3JuYMAc3SLIgVpJj() => ReadFilteredSerial();
        private static string BcY1XdYP21jd1rSLNA7() => GetCachedSystemUuid();
        private static string WBlRTTYxBBs4fJukoK4(string text) => text.ToLowerInvariant();
        private static string NormalizeSerial(string serial) => serial.Trim().Replace(" ", string.Empty);

        // Группы, с которыми ColorEncoder.ValidateKey сверяет ключ: ключи, которые строятся для этой машины
        // (не код оборудования, который видит пользователь)
        private static string expectedPrefix, expectedEdition;
        private static ArrayList allowedGroups, blockedGroups;

        private static void CollectIdentifiers()
        {
            if (allowedGroups != null)
                return;
            string[] keys =
            {
                ColorEncoder.BuildPrimaryKey(true, true, true, true),
                ColorEncoder.BuildSecondaryKey(true, true, true, true),
                ColorEncoder.BuildTertiaryKey(true, true, true, true),
            };
            var groups = new ArrayList();
            var lastGroups = new ArrayList();
            foreach (string key in keys)
            {
                string[] parts = key.Split('-');
                groups.Add(parts[1]);
                lastGroups.Add(parts[3]);
            }
            string[] first = keys[0].Split('-');
            expectedPrefix = first[0];
            expectedEdition = first[2];
            blockedGroups = lastGroups;
            allowedGroups = groups;
        }

        // Общие действия вложенных классов
        private static object LookupString(int id) => StringResources.Base64Codec.GetString(id);
        private static object GetString(int id) => StringResources.Base64Codec.GetString(id);
        private static object GetResourceString(int id) => StringResources.Base64Codec.GetString(id);
        private static object ResolveResource(int id) => StringResources.Base64Codec.GetString(id);
        private static object SliceString(object text, int start, int length) => ((string)text).Substring(start, length);
        private static object ConcatStrings(object first, object second) => string.Concat((string)first, (string)second);
        private static object ConcatThree(object first, object second, object third) => string.Concat(first, second, third);
        private static object JoinStrings(object parts) => string.Concat((string[])parts);
        private static object ReplaceText(object text, object oldValue, object newValue) => ((string)text).Replace((string)oldValue, (string)newValue);
        private static object Base64Encode(object data) => Convert.ToBase64String((byte[])data);
        private static object DecodeToBytes(object text) => StringResources.Base64Codec.ComputeDigest(Encoding.Unicode.GetBytes((string)text));
        private static void EnsureProviderLoaded() => Crc32.InitializeDefault();
        private static bool AreSame(object first, object second) => ReferenceEquals(first, second);
        private static object ComputeDigest(object data) => StringResources.Base64Codec.ComputeDigest((byte[])data);
        private static object GetTextEncoding() => Encoding.Unicode;
        private static object GetBytes(object encoding, object text) => ((Encoding)encoding).GetBytes((string)text);
        private static object CreateCipher() => StringResources.Base64Codec.CreateAlgorithm();
        private static void CloseStream(object stream) => ((Stream)stream).Close();
        private static void DisposeObject(object disposable) => ((IDisposable)disposable).Dispose();
        private static void WriteText(object writer, object text) => ((TextWriter)writer).Write((string)text);
        private static object OpenFile(string path, FileMode mode, FileAccess access, FileShare share) => new FileStream(path, mode, access, share);
        private static int ReadIntoBuffer(object stream, byte[] buffer, int offset, int count) => ((Stream)stream).Read(buffer, offset, count);
        private static void AddSection(object sections, object section) => ((ConfigSection2)sections).AddSection((ConfigSection)section);
        private static void SaveReport(object report, object writer) => ((ReportDocument)report).WriteDocument((TextWriter)writer);
        private static object GetSection(object sections, object name) => ((ConfigSection2)sections).GetSectionByName((string)name);
        private static object TransformStream(object collection, object source, bool useAlternate) => ((CollectionTypes)collection).DecryptStreamWithSettings((MemoryStream)source, useAlternate);
        private static void AssignKey(object key, string text) => ((ByteSource)key).ParseKeyText(text ?? string.Empty);
        private static ReportDocument CreateReport() => CollectSystemReport();

        // Хэш считается по данным как есть
        private static void PrepareBuffer(byte[] data)
        {
        }

        // Точки запуска обфускатора: запускать нечего
        private static void InitializeInstance(object instance)
        {
        }

        private static void InitializeBase(object instance)
        {
        }

        public byte[] DecryptStreamWithSettings(MemoryStream input, bool useAlternate)
        {
            return DecryptStream(input, useAlternate)?.ToArray();
        }

        public byte[] DecryptStream(MemoryStream input, byte[] key, bool useAlternateIv)
        {
            try
            {
                string ivText = useAlternateIv ? alternateIv : encodedInput;
                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                    iv[i] = Convert.ToByte(ivText[i]);
                SymmetricAlgorithm algorithm = StringResources.Base64Codec.CreateAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                using (ICryptoTransform transform = algorithm.CreateDecryptor(key, iv))
                    return transform.TransformFinalBlock(input.ToArray(), 0, (int)input.Length);
            }
            catch
            {
                return new byte[] { 0 };
            }
        }

        internal sealed partial class ConfigSection
        {
            private void EnsureLibraryLoaded()
            {
            }
        }

        internal sealed partial class IniParseException
        {
            public IniParseException(ConfigSource reader, string message) : base(message)
            {
                this.reader = reader;
                details = message;
            }
        }

        // Данные файла лицензии
        internal sealed partial class BlockSerializer
        {
            public bool nNAGD9IjfU { get; set; }
            public DateTime ExpiryDate { get; set; }
            public ByteSource Key2 { get; } = new ByteSource();
            public bool AllowOffline { get; set; }
            public bool CanExport { get; set; }
            public bool CanEdit { get; set; }
            public bool CanPrint { get; set; }
            public bool CanShare { get; set; }
            public bool IsModified { get; set; }
            public LicenseType.LicenseMode Justification { get; set; }
            public int Priority { get; set; }
            public bool IsTrial { get; set; }
            public bool IsValid { get; set; }
            public byte[] EncryptedBlob { get; set; }
            public bool IsCompressed { get; set; }
            public int Columns { get; set; }
            public int MaxDevices { get; set; }
            public string Edition { get; set; }
            public ReportDocument ExportFormat { get; set; }
            public SortedList Metadata { get; } = new SortedList();

            // Отчёт в байтах, как его пишет SaveReport
            public static byte[] EncodeRecord(ReportDocument report)
            {
                var output = new MemoryStream();
                SaveReport(report, new StreamWriter(output));
                return output.ToArray();
            }
        }

        internal sealed partial class ByteSource
        {
            // Байты ключа; если ключа нет, создаётся новый
            public byte[] GetBytes()
            {
                if (keyBytes == null)
                    ParseKeyText(string.Empty);
                return keyBytes;
            }
        }

        internal partial class RsaKeyProvider
        {
            static RsaKeyProvider()
            {
                // Начало DigestInfo для MD5 (байт 13 обнуляется перед сравнением)
                digestPrefix = new byte[] { 0x30, 0x20, 0x30, 0x0C, 0x06, 0x08, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x02, 0x00, 0x05, 0x00, 0x04, 0x10 };
            }

            public RsaKeyProvider() : this(1024)
            {
            }

            private static bool IsRuntimeReady() => true;

            private static void InitializeRuntime()
            {
            }

            private static void RegisterInstance(object instance)
            {
            }

            private static XmlNodeType MoveToContent(XmlTextReader reader) => reader.MoveToContent();
            private static object ReadElementName(XmlTextReader reader) => reader.LocalName;

            // Корневой и незнакомые элементы: войти внутрь
            private static void SkipElement(XmlTextReader reader) => reader.Read();

            private static bool TryReadElement(XmlTextReader reader, string elementName, string expected, ref BigNumber value)
            {
                if (elementName != expected)
                    return false;
                value = new BigNumber(Convert.FromBase64String(reader.ReadElementString()));
                return true;
            }

            private static object BigNumberToBytes(BigNumber value) => value.ToByteArray();
            private static bool IsGreaterOrEqual(BigNumber left, BigNumber right) => BigNumber.GreaterOrEqual(left, right);

            private static byte[] PadToLength(byte[] data, int length)
            {
                if (data.Length >= length)
                    return data;
                var result = new byte[length];
                Buffer.BlockCopy(data, 0, result, length - data.Length, data.Length);
                return result;
            }

            private static bool RangesEqual(byte[] first, int firstIndex, byte[] second, int secondIndex, int length)
            {
                for (int i = 0; i < length; i++)
                    if (first[firstIndex + i] != second[secondIndex + i])
                        return false;
                return true;
            }
        }
    }
}
