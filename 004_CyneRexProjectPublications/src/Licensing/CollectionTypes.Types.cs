using System;
using System.Collections;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace Licensing
{
    internal sealed partial class CollectionTypes
    {
        // Как ReportDocument разбирает строки файла
        internal enum ConfigOptions
        {
            Default,
            ColonSeparated,
            RowTerminated,
        }

        // Состояние IniWriter
        internal enum WriterState
        {
            Start,
            Comment,
            Section,
            Closed,
        }

        // Вид прочитанной строки: секция, ключ или пустая строка/комментарий
        internal enum EntryKind
        {
            Section = 0,
            Array = Section,
            Key = 1,
            Property = Key,
            Empty = 2,
            Comment = Empty,
        }

        // Состояние ConfigSource при чтении
        internal enum ParseState
        {
            Initial,
            Reading,
            EndOfFile,
            Closed,
        }

        // Сведения о сетевом адаптере (IP_ADAPTER_INFO)
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct AdapterInfo
        {
            public IntPtr Next;
            public int ComboIndex;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string AdapterName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
            public string Description;
            public uint AddressLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Address;
        }

        internal enum DiskAccessMode
        {
            StorageDeviceProperty,
        }

        internal enum DiskFlags
        {
            PropertyStandardQuery,
        }

        // STORAGE_PROPERTY_QUERY
        [StructLayout(LayoutKind.Sequential)]
        internal struct DiskQueryBuffer
        {
            public DiskAccessMode PropertyId;
            public DiskFlags QueryType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] AdditionalParameters;
        }

        // STORAGE_DEVICE_DESCRIPTOR
        [StructLayout(LayoutKind.Sequential)]
        internal struct StorageDescriptor
        {
            public uint Version;
            public uint Size;
            public byte DeviceType;
            public byte DeviceTypeModifier;
            public byte RemovableMedia;
            public byte CommandQueueing;
            public uint VendorIdOffset;
            public uint ProductIdOffset;
            public uint ProductRevisionOffset;
            public uint SerialNumberOffset;
        }

        // Большое целое для RsaKeyProvider
        internal sealed class BigNumber
        {
            private BigInteger value;

            private BigNumber(BigInteger value)
            {
                this.value = value;
            }

            // Число из байтов в порядке big-endian, как в RSAParameters
            public BigNumber(byte[] data)
            {
                var littleEndian = new byte[data.Length + 1];
                for (int i = 0; i < data.Length; i++)
                    littleEndian[i] = data[data.Length - 1 - i];
                value = new BigInteger(littleEndian);
            }

            public uint Length => (uint)Data.Length;

            public uint[] Data
            {
                get
                {
                    var bytes = value.ToByteArray();
                    var words = new uint[Math.Max(1, (bytes.Length + 3) / 4)];
                    for (int i = 0; i < bytes.Length; i++)
                        words[i / 4] |= (uint)bytes[i] << (8 * (i % 4));
                    while (words.Length > 1 && words[words.Length - 1] == 0)
                        Array.Resize(ref words, words.Length - 1);
                    return words;
                }
            }

            public void Clear() => value = BigInteger.Zero;

            public BigNumber ModPow(BigNumber exponent, BigNumber modulus) => new BigNumber(BigInteger.ModPow(value, exponent.value, modulus.value));

            public byte[] ToByteArray()
            {
                var bytes = value.ToByteArray();
                int length = bytes.Length;
                while (length > 1 && bytes[length - 1] == 0)
                    length--;
                var result = new byte[length];
                for (int i = 0; i < length; i++)
                    result[i] = bytes[length - 1 - i];
                return result;
            }

            public static implicit operator BigNumber(int value) => new BigNumber(value);
            public static implicit operator BigNumber(uint value) => new BigNumber(value);
            public static BigNumber operator *(BigNumber left, BigNumber right) => new BigNumber(left.value * right.value);
            public static BigNumber operator <<(BigNumber left, int shift) => new BigNumber(left.value << shift);
            public static uint operator %(BigNumber left, uint right) => (uint)(left.value % right);
            public static bool operator ==(BigNumber left, uint right) => !ReferenceEquals(left, null) && left.value == right;
            public static bool operator !=(BigNumber left, uint right) => !(left == right);
            public override bool Equals(object obj) => obj is BigNumber other && other.value == value;
            public override int GetHashCode() => value.GetHashCode();

            internal static BigNumber[] Divide(BigNumber dividend, BigNumber divisor)
            {
                var quotient = BigInteger.DivRem(dividend.value, divisor.value, out var remainder);
                return new[] { new BigNumber(quotient), new BigNumber(remainder) };
            }

            internal static bool GreaterOrEqual(BigNumber left, BigNumber right) => left.value >= right.value;

            internal static BigNumber Subtract(BigNumber left, BigNumber right, BigNumber modulus)
            {
                var result = (left.value - right.value) % modulus.value;
                return new BigNumber(result.Sign < 0 ? result + modulus.value : result);
            }
        }

        // Вычисления по модулю
        internal sealed class ModulusContext
        {
            private readonly BigNumber modulus;

            public ModulusContext(BigNumber modulus)
            {
                this.modulus = modulus;
            }

            public BigNumber Subtract(BigNumber left, BigNumber right) => BigNumber.Subtract(left, right, modulus);
        }

        private sealed partial class ModularExponentiator
        {
            private static object Divide(BigNumber dividend, BigNumber divisor) => BigNumber.Divide(dividend, divisor);

            // Обратный элемент по модулю одного слова
            private static uint ModPowSingleWord(BigNumber value, uint modulus)
            {
                long a = value % modulus, m = modulus, x0 = 0, x1 = 1;
                while (a > 1)
                {
                    if (m == 0)
                        throw new ArithmeticException(ResourceStrings.ResourceLookup.GetString(2350));
                    long q = a / m, t = m;
                    m = a % m;
                    a = t;
                    t = x0;
                    x0 = x1 - q * x0;
                    x1 = t;
                }
                return (uint)(x1 < 0 ? x1 + modulus : x1);
            }
        }

        // CRC-32 (полином 0xEDB88320) для контрольной части ключа
        internal static class Crc32
        {
            private static uint[] table;

            public static void InitializeDefault()
            {
                if (table != null)
                    return;
                var values = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint crc = i;
                    for (int bit = 0; bit < 8; bit++)
                        crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                    values[i] = crc;
                }
                table = values;
            }

            public static byte[] HashAsciiString(string text)
            {
                InitializeDefault();
                uint crc = 0xFFFFFFFFu;
                foreach (byte b in Encoding.ASCII.GetBytes(text))
                    crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
                crc = ~crc;
                return new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc };
            }
        }

        internal sealed partial class OrderedDictionary
        {
            public OrderedDictionary()
            {
                index = new Hashtable();
                entries = new ArrayList();
            }

            public IDictionaryEnumerator GetEnumerator2() => new Enumerator(entries);

            public IDictionaryEnumerator GetEnumerator() => GetEnumerator2();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator2();

            private int IndexOfKey(object key)
            {
                for (int i = 0; i < entries.Count; i++)
                    if (((DictionaryEntry)entries[i]).Key.Equals(key))
                        return i;
                return -1;
            }

            private static object GetEntryAt(object list, int index) => ((ArrayList)list)[index];
            private static int GetEntryCount(object list) => ((ArrayList)list).Count;
            private static void AddToEntries(object list, object item) => ((ArrayList)list).Add(item);
            private static void RemoveEntryAt(object list, int index) => ((ArrayList)list).RemoveAt(index);
            private static object GetLookupValue(object table, object key) => ((Hashtable)table)[key];
            private static void SetLookupValue(object table, object key, object value) => ((Hashtable)table)[key] = value;
            private static void AddToLookup(object table, object key, object value) => ((Hashtable)table).Add(key, value);
            private static void ClearLookup(object table) => ((Hashtable)table).Clear();
            private static bool LookupContains(object table, object key) => ((Hashtable)table).Contains(key);
            private static void CopyLookupTo(object table, Array array, int arrayIndex) => ((Hashtable)table).CopyTo(array, arrayIndex);
            private static void RemoveFromLookup(object table, object key) => ((Hashtable)table).Remove(key);

            // Перебирает записи в порядке добавления
            private sealed class Enumerator : IDictionaryEnumerator
            {
                private readonly ArrayList entries;
                private int position = -1;

                public Enumerator(ArrayList entries)
                {
                    this.entries = entries;
                }

                public DictionaryEntry Entry => (DictionaryEntry)entries[position];
                public object Key => Entry.Key;
                public object Value => Entry.Value;
                public object Current => Entry;
                public bool MoveNext() => ++position < entries.Count;
                public void Reset() => position = -1;
            }
        }

        // Документ в формате ini: секции с ключами и комментарии
        internal sealed partial class ReportDocument
        {
            private readonly ConfigSection2 document = new ConfigSection2();
            private readonly ArrayList comments = new ArrayList();

            public ReportDocument()
            {
            }

            public ReportDocument(Stream stream)
            {
                ProcessToken(ParseLine(new StreamReader(stream), ConfigOptions.Default));
            }

            public ConfigSection2 CurrentSection() => document;
        }

        internal partial class ConfigSection2
        {
            public void Add(ConfigSection section) => AddSection(section);
        }
    }
}

namespace Licensing
{
    // Вид лицензии
    internal static class LicenseType
    {
        internal enum LicenseMode
        {
            Trial,
            Trial_Days,
            Full,
        }
    }
}
