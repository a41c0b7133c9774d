/*
 * Reads a storage-device serial number for hardware identification, and holds a symmetric key with
 * RSA key material for licensing. ReadDiskSerial opens numbered device paths in turn, asks each
 * for its storage descriptor and returns the first non-empty serial it reports, falling back to a
 * resource string. ByteSource fills its key bytes, RSA XML and encrypted flag from a file
 * (LoadFromFile) or from text (ParseKeyText). It writes the base64 key, a resource string and the
 * XML back out through SaveToFile and ToString. RsaProvider creates its provider on first use, and
 * VerifySignature checks signatures with a given provider, returning false on any exception.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Licensing
{
    internal sealed partial class CollectionTypes
    {
        internal partial class DeviceControl
        {
            #region HardwareInformation

            /// <summary>
            /// Tries device indices 0 through 15 and returns the first non-empty serial. If no
            /// device gives one, or any exception escapes, it returns the fallback resource string.
            /// </summary>
            internal static string ReadDiskSerial()
            {
                string drivePath = null;
                int driveCount = 16;

                try
                {
                    for (int queryCount = 0; queryCount < driveCount; queryCount++)
                    {
                        // The path is a resource prefix with the index appended, so index 3 gives
                        // that prefix followed by "3".
                        drivePath = StringResources.Base64Codec.GetString(2376) + queryCount.ToString();

                        IntPtr disk;

                        // Only on Windows NT platforms is the numbered path opened. Elsewhere the
                        // same fixed resource path is opened on every pass, so the index has no
                        // effect there.
                        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                            disk = CreateFile(drivePath, 0, 3, IntPtr.Zero, 3, 0, IntPtr.Zero);
                        else
                            disk = CreateFile(StringResources.Base64Codec.GetString(2414), 0, 0, IntPtr.Zero, 1, 0, IntPtr.Zero);

                        // -1 marks a failed open, and only a handle that opened is queried.
                        if ((int)disk != -1)
                        {
                            // Both query fields are set to their default values before the
                            // structure is marshaled into unmanaged memory.
                            DiskQueryBuffer query = default(DiskQueryBuffer);
                            query.PropertyId = default(DiskAccessMode);
                            query.QueryType = default(DiskFlags);

                            uint querySize = (uint)Marshal.SizeOf(typeof(DiskQueryBuffer));
                            IntPtr queryPointer = Marshal.AllocHGlobal((int)querySize);

                            Marshal.StructureToPtr(query, queryPointer, true);

                            // The 1024-byte output buffer receives the descriptor followed by its
                            // variable-length data. Offsets inside the descriptor count from the
                            // start of this buffer.
                            IntPtr pointer = Marshal.AllocHGlobal(1024);

                            uint lpBytesReturned = 0;

                            // If the control call fails, the buffers are freed below and the next
                            // index is tried.
                            if (DeviceIoControl(disk, 2954240, queryPointer, querySize, pointer, 1024, ref lpBytesReturned, IntPtr.Zero))
                            {
                                StorageDescriptor descriptor = (StorageDescriptor)Marshal.PtrToStructure(pointer, typeof(StorageDescriptor));

                                // The serial offset is added to the buffer's base address: an
                                // offset of 120 on base B reads a null-terminated ANSI string
                                // starting at B+120.
                                long ptr = pointer.ToInt64();
                                string serialNumber = string.Empty;

                                // A zero offset means the device reported no serial, so the string
                                // stays empty and the loop moves on.
                                if (descriptor.SerialNumberOffset != 0)
                                    serialNumber = Marshal.PtrToStringAnsi(new IntPtr(ptr + descriptor.SerialNumberOffset));

                                // Both buffers are freed and the handle is closed before
                                // returning, because returning here skips the cleanup further
                                // down.
                                if (serialNumber != null && serialNumber.Length > 0)
                                {
                                    Marshal.FreeHGlobal(pointer);
                                    Marshal.FreeHGlobal(queryPointer);
                                    CloseHandle(disk);

                                    return serialNumber;
                                }
                            }

                            Marshal.FreeHGlobal(pointer);
                            Marshal.FreeHGlobal(queryPointer);
                        }

                        // The handle is closed on every pass, whether or not a query was made.
                        CloseHandle(disk);
                    }
                }
                catch {}

                return StringResources.Base64Codec.GetString(2442);
            }
            #endregion
        }

        /// <summary>
        /// Класс хранит ключ и RSA-ключи, загружает и сохраняет их.
        /// </summary>
        internal sealed partial class ByteSource
        {
            /// <summary>
            /// Filled by the load and parse methods, or created on first read of RsaProvider.
            /// </summary>
            private RsaKeyProvider rsaProvider;
            /// <summary>
            /// Holds 32 bytes when the key is generated or comes from 32- or 96-character text;
            /// from base64 it has whatever length the text decodes to.
            /// </summary>
            private byte[] keyBytes;
            /// <summary>
            /// RSA parameters as XML, as loaded or replaced by the provider's full export.
            /// </summary>
            private string keyXml;
            /// <summary>
            /// Set to true only by a 32-byte key file or 96-character key text.
            /// </summary>
            private bool isEncrypted;

            /// <summary>
            /// Загружает ключи шифрования из указанного файла.
            /// </summary>
            /// <param name="path">Файл, из которого будут прочитаны ключи шифрования.</param>
            internal void LoadFromFile(string path)
            {
                try
                {
                    Stream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                    BinaryReader reader = new BinaryReader(fileStream);
                    bool readFromResources = false;

                    // A file of exactly 32 bytes is taken as the raw key and marked encrypted; a
                    // file of any other length is read as text below.
                    if (reader.BaseStream.Length == 32)
                    {
                        KeyBytes = new byte[reader.BaseStream.Length];

                        KeyBytes = reader.ReadBytes((int)reader.BaseStream.Length);
                        readFromResources = true;

                        isEncrypted = true;
                    }

                    reader.Close();
                    fileStream.Close();

                    // The text form is the first line only: base64 key, '|', RSA XML. With no '|',
                    // indexing the second part throws, and the outer catch keeps any fields
                    // already assigned.
                    if (!readFromResources)
                    {
                        isEncrypted = false;

                        using (StreamReader r = new StreamReader(path))
                        {
                            string line = r.ReadLine();
                            string[] sourceKeys = line.Split(new char[] { '|' });

                            keyBytes = Convert.FromBase64String(sourceKeys[0]);
                            keyXml = sourceKeys[1];

                            rsaProvider = new RsaKeyProvider();
                            RsaProvider.FromXmlString(keyXml);

                            // If the loaded XML differs in length from the public-only export, it
                            // is replaced by the export that includes private parameters. XML that
                            // matches the public-only length keeps its original text.
                            if (keyXml.Length != RsaProvider.ToXmlString(false).Length)
                                keyXml = RsaProvider.ToXmlString(true);
                        }
                    }
                }
                catch { }
            }

            /// <summary>
            /// Разбирает ключи шифрования из строки; для пустой строки создаёт новые ключи.
            /// </summary>
            /// <param name="keyText">Строка с ключами шифрования.</param>
            internal void ParseKeyText(string keyText)
            {
                try
                {
                    // Trimming makes whitespace-only text count as empty, so it also produces
                    // fresh keys.
                    keyText = keyText.Trim();

                    string[] sourceKeys;

                    try
                    {
                        if (keyText == string.Empty)
                        {
                            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
                            keyBytes = new byte[32];
                            rng.GetBytes(keyBytes);
                            rsaProvider = new RsaKeyProvider();
                            isEncrypted = false;
                        }
                        else
                        {
                            // The length picks the format: 32 characters give one byte per
                            // character code, 96 characters give 32 three-digit decimal groups,
                            // and any other length is parsed as base64, '|', XML.
                            switch (keyText.Length)
                            {
                                case 32:
                                    keyBytes = new byte[32];

                                    // The cast keeps only the low byte of each character code, so
                                    // a character above 255 wraps.
                                    for (int i = 0; i < 32; i++)
                                        keyBytes[i] = (byte)keyText.ToCharArray()[i];

                                    break;
                                case 96:
                                    keyBytes = new byte[32];

                                    // Each group of three digits becomes one byte, so "065066..."
                                    // gives 65, 66. A non-numeric group or one above 255 throws
                                    // and falls to the random-key branch.
                                    for (int i = 0; i < 32; i++)
                                        keyBytes[i] = Convert.ToByte(keyText.Substring(i * 3, 3));

                                    isEncrypted = true;
                                    break;
                                default:
                                    isEncrypted = false;

                                    sourceKeys = keyText.Split(new char[] { '|' });
                                    keyBytes = Convert.FromBase64String(sourceKeys[0]);
                                    keyXml = sourceKeys[1];

                                    rsaProvider = new RsaKeyProvider();
                                    RsaProvider.FromXmlString(keyXml);

                                    if (keyXml.Length != RsaProvider.ToXmlString(false).Length)
                                        keyXml = RsaProvider.ToXmlString(true);

                                    break;
                            }
                        }
                    }
                    catch
                    {
                        // On a parse failure, a random 32-byte key and a new provider replace what
                        // was parsed. The provider then loads whatever keyXml holds; if that
                        // throws, the outer catch exits with the random key kept and isEncrypted
                        // unchanged.
                        RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
                        keyBytes = new byte[32];
                        rng.GetBytes(keyBytes);
                        rsaProvider = new RsaKeyProvider();
                        RsaProvider.FromXmlString(keyXml);
                        isEncrypted = false;
                    }
                }
                catch {}
            }

            /// <summary>
            /// Сохраняет ключи шифрования к указанному файлу.
            /// </summary>
            /// <param name="path">Файл, в который будут сохранены ключи шифрования.</param>
            internal void SaveToFile(string path)
            {
                try
                {
                    // The file is overwritten, and the writer is disposed in the finally block
                    // even when the write fails.
                    StreamWriter sw = new StreamWriter(path);

                    try
                    {
                        WriteText(sw, ConcatThree(Base64Encode(keyBytes), ResolveResource(2460), keyXml));
                    }
                    finally
                    {
                        if (sw != null)
                            DisposeObject(sw);
                    }
                }
                catch {}
            }

            /// <summary>
            /// Возвращает строку, представляющую ключи шифрования.
            /// </summary>
            /// <returns>Строка, представляющую ключи шифрования.</returns>
            public override string ToString()
            {
                // Gives the same text that SaveToFile writes, so it can be passed back to
                // ParseKeyText's default branch.
                return (string)ConcatThree(Base64Encode(keyBytes), ResolveResource(2460), keyXml);
            }

            /// <summary>
            /// Возвращает строку, представляющую RSA информацию об используемых ключах.
            /// </summary>
            /// <returns>Строка, представляющую ключ.</returns>
            public string ToEncodedString()
            {
                try
                {
                    // Uses the provider's public-only XML rather than the stored keyXml, so
                    // private parameters are left out. On any exception only the encoded key is
                    // returned.
                    return (string)ConcatThree(Convert.ToBase64String(keyBytes), ResolveResource(2460), RsaProvider.ToXmlString(false));
                }
                catch
                {
                    return (string)Base64Encode(keyBytes);
                }
            }

            /// <summary>
            /// Возвращает, а также устанавливает байтовый массив, который содержит значение ключа.
            /// </summary>
            public byte[] KeyBytes
            {
                get { return keyBytes; }
                set { keyBytes = value; }
            }

            /// <summary>
            /// Возвращает, а также устанавливает флаг, заданный при загрузке ключа.
            /// </summary>
            public bool IsEncrypted
            {
                get { return isEncrypted; }
                set { isEncrypted = value; }
            }

            /// <summary>
            /// Sizes the buffer to the file length and reads into it with one call. Any exception,
            /// such as a missing file, gives an empty array.
            /// </summary>
            private static byte[] ReadFileBytes(string path)
            {
                try
                {
                    byte[] buffer = null;

                    FileStream fileStream = (FileStream)OpenFile(path, FileMode.Open, FileAccess.Read, FileShare.Read);

                    try
                    {
                        buffer = new byte[fileStream.Length];
                        ReadIntoBuffer(fileStream, buffer, 0, buffer.Length);
                    }
                    finally
                    {
                        fileStream.Close();
                    }

                    return buffer;
                }
                catch
                {
                    return new byte[0];
                }
            }

            /// <summary>
            /// Возвращает, а также устанавливает асимметричный алгоритм шифрования для работы.
            /// </summary>
            public RsaKeyProvider RsaProvider
            {
                // Creates the provider on first read. If its constructor throws, the getter
                // returns null.
                get
                {
                    try
                    {
                        if (rsaProvider == null)
                            rsaProvider = new RsaKeyProvider();
                    }
                    catch { }

                    return rsaProvider;
                }
                set { rsaProvider = value; }
            }

            /// <summary>
            /// Проверяет подпись данных с помощью асимметричного ключа.
            /// </summary>
            /// <param name="key">Ключ, с помощью которого проверяется подпись.</param>
            /// <param name="data">Подписанные данные.</param>
            /// <param name="signature">Подпись.</param>
            /// <returns>Значение, которое указывает, верна ли подпись.</returns>
            internal static bool VerifySignature(RsaKeyProvider key, byte[] data, byte[] signature)
            {
                // Any exception, such as a null key, gives false, so callers cannot tell a failed
                // check from an invalid signature.
                try
                {
                    return key.VerifyData(data, signature);
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
