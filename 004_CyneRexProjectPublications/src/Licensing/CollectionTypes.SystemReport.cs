/*
 * Gathers machine details through WMI into a report and provides helpers that move bytes, dates
 * and strings between hex, decimal-triplet, Base64 and encrypted forms. CollectSystemReport runs
 * three independent WMI queries. Each query adds one named section of property entries to the
 * report's current section. The remaining methods wrap input bytes in a MemoryStream, pass it to
 * the class's EncryptStream, DecryptStream or DecryptStreamWithSettings instance methods, and
 * format the result. The static helpers create a throwaway CollectionTypes instance for each call.
 */
using System;
using System.Management;
using System.Security.Cryptography;
using System.IO;
using System.Windows.Forms;

namespace Licensing
{
    sealed partial class CollectionTypes
    {
        /// <summary>
        /// NoInlining keeps this method as its own frame instead of letting the JIT merge it into
        /// callers. The three query blocks run in sequence, and each has its own try. A failure in
        /// one block, such as a missing WMI class or a property name the Properties indexer
        /// rejects, drops only that block's section, and the later queries still run.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static ReportDocument CollectSystemReport()
        {
            // Holds every section collected below. If all three queries fail or return no
            // instances, it is returned empty.
            ReportDocument item = new ReportDocument();
            try
            {
                ManagementClass managementClass = new ManagementClass(StringResources.Base64Codec.fAX2xRlfe(740));
                ManagementObjectCollection instances = managementClass.GetInstances();
                // Only the first instance is used, because the break after Add ends the loop. An
                // empty collection adds no section for this query.
                foreach (ManagementObject mo in instances)
                {
                    ConfigSection item1 = new ConfigSection(StringResources.Base64Codec.fAX2xRlfe(764));
                    // A null property value is stored as an empty string rather than skipped. This
                    // way the section always carries the same keys whenever the instance was read.
                    if (mo.Properties[StringResources.Base64Codec.fAX2xRlfe(776)].Value != null)
                    {
                        item1.SetEntry(StringResources.Base64Codec.fAX2xRlfe(776), mo.Properties[StringResources.Base64Codec.fAX2xRlfe(776)].Value.ToString(), "");
                    }
                    else
                    {
                        item1.SetEntry(StringResources.Base64Codec.fAX2xRlfe(776), "", "");
                    }
                    if (mo.Properties[StringResources.Base64Codec.fAX2xRlfe(804)].Value != null)
                    {
                        item1.SetEntry(StringResources.Base64Codec.fAX2xRlfe(804), mo.Properties[StringResources.Base64Codec.fAX2xRlfe(804)].Value.ToString(), "");
                    }
                    else
                    {
                        item1.SetEntry(StringResources.Base64Codec.fAX2xRlfe(804), "", "");
                    }
                    if (mo.Properties[StringResources.Base64Codec.fAX2xRlfe(822)].Value != null)
                    {
                        item1.SetEntry(StringResources.Base64Codec.fAX2xRlfe(822), mo.Properties[StringResources.Base64Codec.fAX2xRlfe(822)].Value.ToString(), "");
                    }
                    else
                    {
                        item1.SetEntry(StringResources.Base64Codec.fAX2xRlfe(822), "", "");
                    }
                    // The section is attached only after all of its entries are set. An exception
                    // partway through therefore leaves no half-filled section in the report.
                    item.CurrentSection().Add(item1);
                    break;
                }
            }
            catch { }
            // This query follows the same pattern but records a single property into its own
            // section.
            try
            {
                ManagementClass managementClass = new ManagementClass(StringResources.Base64Codec.fAX2xRlfe(860));
                ManagementObjectCollection instances = managementClass.GetInstances();
                foreach (ManagementObject mo in instances)
                {
                    ConfigSection item2 = new ConfigSection(StringResources.Base64Codec.fAX2xRlfe(894));
                    if (mo.Properties[StringResources.Base64Codec.fAX2xRlfe(776)].Value != null)
                    {
                        item2.SetEntry(StringResources.Base64Codec.fAX2xRlfe(776), mo.Properties[StringResources.Base64Codec.fAX2xRlfe(776)].Value.ToString(), "");
                    }
                    else
                    {
                        item2.SetEntry(StringResources.Base64Codec.fAX2xRlfe(776), "", "");
                    }
                    item.CurrentSection().Add(item2);
                    break;
                }
            }
            catch { }
            // This query records three properties. One of them shares its key with the other two
            // queries, and the other two keys appear only here.
            try
            {
                ManagementClass managementClass = new ManagementClass(StringResources.Base64Codec.fAX2xRlfe(908));
                ManagementObjectCollection instances = managementClass.GetInstances();
                foreach (ManagementObject mo in instances)
                {
                    ConfigSection item1 = new ConfigSection(StringResources.Base64Codec.fAX2xRlfe(942));
                    if (mo.Properties[StringResources.Base64Codec.fAX2xRlfe(776)].Value != null)
                    {
                        item1.SetEntry(StringResources.Base64Codec.fAX2xRlfe(776), mo.Properties[StringResources.Base64Codec.fAX2xRlfe(776)].Value.ToString(), "");
                    }
                    else
                    {
                        item1.SetEntry(StringResources.Base64Codec.fAX2xRlfe(776), "", "");
                    }
                    if (mo.Properties[StringResources.Base64Codec.fAX2xRlfe(28)].Value != null)
                    {
                        item1.SetEntry(StringResources.Base64Codec.fAX2xRlfe(28), mo.Properties[StringResources.Base64Codec.fAX2xRlfe(28)].Value.ToString(), "");
                    }
                    else
                    {
                        item1.SetEntry(StringResources.Base64Codec.fAX2xRlfe(28), "", "");
                    }
                    if (mo.Properties[StringResources.Base64Codec.fAX2xRlfe(964)].Value != null)
                    {
                        item1.SetEntry(StringResources.Base64Codec.fAX2xRlfe(964), mo.Properties[StringResources.Base64Codec.fAX2xRlfe(964)].Value.ToString(), "");
                    }
                    else
                    {
                        item1.SetEntry(StringResources.Base64Codec.fAX2xRlfe(964), "", "");
                    }
                    item.CurrentSection().Add(item1);
                    break;
                }
            }
            catch
            {
            }
            // The report is returned whether or not any query succeeded, and the caller sees no
            // error.
            return item;
        }

        /// <summary>
        /// Formats each byte from CollectHardwareInfo with the same format string used by
        /// BytesToHex and joins the results with no separator. Empty data gives an empty string.
        /// </summary>
        public string BuildEncodedText()
        {
            byte[] data = CollectHardwareInfo();
            string text = "";
            for (int i = 0; i < data.Length; i++)
            {
                text += data[i].ToString(StringResources.Base64Codec.fAX2xRlfe(1632));
            }
            return text;
        }

        /// <summary>
        /// Splits the formatted year into two two-digit bytes and adds month and day as raw bytes.
        /// BitConverter.ToString then renders the four bytes as dash-separated hex pairs. For
        /// example, if the year formats as 2024, 5 March gives bytes 20, 24, 3, 5, and the result
        /// is "14-18-03-05". A year that formats to fewer than four characters makes Substring
        /// throw.
        /// </summary>
        public static string EncodeDate(DateTime day)
        {
            byte[] data = new byte[4];
            data[0] = Convert.ToByte(day.Year.ToString(StringResources.Base64Codec.fAX2xRlfe(1640)).Substring(0, 2));
            data[1] = Convert.ToByte(day.Year.ToString(StringResources.Base64Codec.fAX2xRlfe(1640)).Substring(2, 2));
            data[2] = Convert.ToByte(day.Month);
            data[3] = Convert.ToByte(day.Day);
            return BitConverter.ToString(data);
        }

        /// <summary>
        /// Reads the input as consecutive three-character decimal groups, so "020024003005" gives
        /// bytes 20, 24, 3, 5 before decryption. Trailing characters beyond a multiple of three are
        /// ignored. A group above 255, or one that is not numeric, makes Convert.ToByte throw.
        /// </summary>
        public static DateTime DecodeDate(string hex)
        {
            byte[] data = new byte[hex.Length / 3];
            for (int i = 0; i < hex.Length / 3; i++)
                data[i] = Convert.ToByte(hex.Substring(i * 3, 3));
            using (MemoryStream memoryStream = new MemoryStream())
            {
                memoryStream.Write(data, 0, data.Length);
                // Set the stream back to the beginning
                memoryStream.Seek(0, SeekOrigin.Begin);
                CollectionTypes mySecureString = new CollectionTypes();
                data = mySecureString.DecryptStreamWithSettings(memoryStream, true);
                // The year is rebuilt by formatting decrypted bytes 0 and 1 and concatenating the
                // text before parsing it. Bytes 2 and 3 become month and day. Fewer than four
                // decrypted bytes, or an invalid month or day, throws.
                return new DateTime(Convert.ToInt32(data[0].ToString(StringResources.Base64Codec.fAX2xRlfe(1648)) + data[1].ToString(StringResources.Base64Codec.fAX2xRlfe(1648))), (Int32)data[2], (Int32)data[3]);
            }
        }

        /// <summary>
        /// Uses the same per-byte format as BuildEncodedText, but on caller-supplied bytes.
        /// </summary>
        public static string BytesToHex(byte[] data)
        {
            string str = "";
            for (int i = 0; i < data.Length; ++i)
                str += data[i].ToString(StringResources.Base64Codec.fAX2xRlfe(1632));
            return str;
        }

        /// <summary>
        /// Decrypts the bytes with DecryptStreamWithSettings first and only then formats the output
        /// bytes through BytesToHex.
        /// </summary>
        public static string InflateToHex(byte[] data)
        {
            using (MemoryStream mStream = new MemoryStream())
            {
                mStream.Write(data, 0, data.Length);
                // Set the stream back to the beginning
                mStream.Seek(0, SeekOrigin.Begin);
                CollectionTypes mySecureString = new CollectionTypes();
                return BytesToHex(mySecureString.DecryptStreamWithSettings(mStream, true));
            }
        }

        /// <summary>
        /// Each character must be at most U+00FF, or Convert.ToByte throws OverflowException. The
        /// data argument is handed to EncryptStream along with the stream.
        /// </summary>
        public static string EncryptHexToBase64(string text, byte[] data)
        {
            byte[] text2 = new byte[text.Length];
            for (int i = 0; i < text.Length; ++i)
                text2[i] = Convert.ToByte(text[i]);
            using (MemoryStream mStream = new MemoryStream())
            {
                mStream.Write(text2, 0, text2.Length);
                // Set the stream back to the beginning
                mStream.Seek(0, SeekOrigin.Begin);
                CollectionTypes mySecureString = new CollectionTypes();
                byte[] text1 = mySecureString.EncryptStream(mStream, data, true);
                // The Base64 text is not returned directly. It is passed to ComputeSha256Text, and
                // that result is what the caller receives.
                return ComputeSha256Text(System.Convert.ToBase64String(text1));
            }
        }

        /// <summary>
        /// Encodes the input exactly as EncryptHexToBase64 does but returns the encrypted bytes as
        /// Base64. This is the input form DecryptToText expects.
        /// </summary>
        public static string EncryptCharsToBase64(string text, byte[] data)
        {
            byte[] text2 = new byte[text.Length];
            for (int i = 0; i < text.Length; ++i)
                text2[i] = Convert.ToByte(text[i]);
            using (MemoryStream mStream = new MemoryStream())
            {
                mStream.Write(text2, 0, text2.Length);
                // Set the stream back to the beginning
                mStream.Seek(0, SeekOrigin.Begin);
                CollectionTypes mySecureString = new CollectionTypes();
                byte[] text1 = mySecureString.EncryptStream(mStream, data, true);
                return System.Convert.ToBase64String(text1);
            }
        }

        /// <summary>
        /// Base64-decodes the text, which throws FormatException on malformed input. It then
        /// decrypts with the supplied data and maps each output byte to the character with the same
        /// code, 0 to 255.
        /// </summary>
        public static string DecryptToText(string text, byte[] data)
        {
            byte[] data2;
            byte[] data1 = null;
            string data3;
            using (MemoryStream mStream = new MemoryStream())
            {
                data2 = Convert.FromBase64String(text);
                mStream.Write(data2, 0, data2.Length);
                // Set the stream back to the beginning
                mStream.Seek(0, SeekOrigin.Begin);
                CollectionTypes mySecureString = new CollectionTypes();
                data1 = mySecureString.DecryptStream(mStream, data, true);
                data3 = "";
                for (int i = 0; i < data1.Length; ++i)
                    data3 += (char)data1[i];
                return data3;
            }
        }

        /// <summary>
        /// Turns each character into one byte and returns BitConverter's dash-separated hex. For
        /// example, "AB" gives bytes 65, 66 and returns "41-42". Characters above U+00FF throw, and
        /// an empty string returns an empty string.
        /// </summary>
        public static string NormalizeHexString(string text)
        {
            byte[] text1 = new byte[text.Length];
            for (int i = 0; i < text.Length; ++i)
                text1[i] = Convert.ToByte(text[i]);
            return BitConverter.ToString(text1);
        }
    }
}
