/*
 * Encrypts and decrypts byte data with a CBC-mode symmetric cipher, gathers machine details
 * through WMI into a serialized report, and hashes text with SHA-256. The cipher methods build
 * their IV from string fields of this class, one byte per character. DecryptStream also builds its
 * key that way. Each of them then pushes the whole input through a CryptoStream into a memory
 * buffer. Cipher failures are swallowed: the byte-returning methods yield a single zero byte and
 * DecryptStream yields null.
 */
using System;
using System.IO;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
namespace Licensing
{
	internal sealed partial class CollectionTypes
    {
        /// <summary>
        /// Encrypts the full contents of input with the caller's key. The input is read with
        /// ToArray, so its current Position does not matter. The IV comes from encodedInput, or
        /// from alternateIv when useAlternateIv is set. Any exception, such as a key or IV size the
        /// cipher rejects, returns the one-element array {0}.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] EncryptStream(MemoryStream input, byte[] key, bool useAlternateIv)
        {
            try
            {
                string ivText = encodedInput;
                if (useAlternateIv)
                {
                    ivText = alternateIv;
                }

                byte[] keyBytes = key;
                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                {
                    // Each character becomes one byte by its code, so 'A' gives 65 and a
                    // 16-character string gives a 16-byte IV. A character above 255 makes
                    // Convert.ToByte throw, which lands in the catch.
                    iv[i] = Convert.ToByte(ivText[i]);
                }

                SymmetricAlgorithm algorithm = (SymmetricAlgorithm)CreateCipher();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = algorithm.CreateEncryptor(keyBytes, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                cryptoStream.Write(data, 0, data.Length);
                // FlushFinalBlock pads and writes the last block. Without it, the trailing partial
                // block would be missing from output when ToArray copies it.
                cryptoStream.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Close();
                cryptoStream.Close();
                return result;
            }
            catch
            {
                return new byte[] { 0 };
            }
        }
        /// <summary>
        /// Works like EncryptStream but takes a plain byte array and always uses encodedInput as
        /// the IV.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] EncryptBytes(byte[] data, byte[] key)
        {
            try
            {
                string ivText = encodedInput;
                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                {
                    iv[i] = Convert.ToByte(ivText[i]);
                }

                SymmetricAlgorithm algorithm = (SymmetricAlgorithm)CreateCipher();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = algorithm.CreateEncryptor(key, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] source = data;
                cryptoStream.Write(source, 0, source.Length);
                cryptoStream.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Dispose();
                cryptoStream.Dispose();
                return result;
            }
            catch
            {
                return new byte[] { 0 };
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] DecryptBytes(MemoryStream input, byte[] key)
        {
            try
            {
                string ivText = encodedInput;
                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                {
                    iv[i] = Convert.ToByte(ivText[i]);
                }

                // The algorithm comes from StringResources.Base64Codec.CreateAlgorithm rather than
                // CreateCipher. It must match the cipher that produced the data, or decryption
                // fails and returns {0}.
                SymmetricAlgorithm algorithm = StringResources.Base64Codec.CreateAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = algorithm.CreateDecryptor(key, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                cryptoStream.Write(data, 0, data.Length);
                // With the default PKCS7 padding, FlushFinalBlock checks and strips the padding. A
                // wrong key or IV usually makes it throw, which yields the {0} result.
                cryptoStream.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Dispose();
                cryptoStream.Dispose();
                return result;
            }
            catch
            {
                return new byte[1] { 0 };
            }
        }
        /// <summary>
        /// Decrypts input with both key and IV taken from fields: primaryKey and encodedInput, or
        /// alternateKey and alternateIv when useAlternate is set. Returns the output stream object
        /// itself rather than a byte copy, and returns null after any exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryStream DecryptStream(MemoryStream input, bool useAlternate)
        {
            try
            {
                string keyText = primaryKey;
                string ivText = encodedInput;
                if (useAlternate)
                {
                    keyText = alternateKey;
                    ivText = alternateIv;
                }

                // Builds the key the same character-per-byte way. A 32-character key text yields a
                // 32-byte key, which must be a size the cipher accepts, or CreateDecryptor throws.
                byte[] key = new byte[keyText.Length];
                for (int i = 0; i < keyText.Length; i++)
                {
                    key[i] = Convert.ToByte(keyText[i]);
                }

                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                {
                    iv[i] = Convert.ToByte(ivText[i]);
                }

                SymmetricAlgorithm algorithm = (SymmetricAlgorithm)CreateCipher();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = algorithm.CreateDecryptor(key, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                cryptoStream.Write(data, 0, data.Length);
                cryptoStream.FlushFinalBlock();
                output.Close();
                cryptoStream.Dispose();
                return output;
            }
            catch
            {
            }

            return null;
        }
        /// <summary>
        /// Reads three WMI classes, each named by a StringResources.Base64Codec.Decode value, and
        /// adds one ConfigSection per class with a few property values. It then writes the report
        /// through SaveReport and returns the buffered bytes. Nothing here catches exceptions, so
        /// WMI errors reach the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] CollectHardwareInfo()
        {
            ReportDocument report = new ReportDocument();
            ManagementClass managementClass = new ManagementClass(StringResources.Base64Codec.Decode(740));
            ManagementObjectCollection instances = managementClass.GetInstances();

            // The break means only the first instance is used. When a class has no instances, no
            // section is added for it.
            foreach (ManagementObject instance in instances)
            {
                ConfigSection section = new ConfigSection(StringResources.Base64Codec.Decode(764));

                // A null value is stored as an empty string, so the entry exists either way. A
                // property name the class lacks makes the indexer throw.
                if (instance.Properties[StringResources.Base64Codec.Decode(776)].Value != null)
                    section.SetEntry(StringResources.Base64Codec.Decode(776), instance.Properties[StringResources.Base64Codec.Decode(776)].Value.ToString(), "");
                else
                    section.SetEntry(StringResources.Base64Codec.Decode(776), "", "");

                if (instance.Properties[StringResources.Base64Codec.Decode(804)].Value != null)
                    section.SetEntry(StringResources.Base64Codec.Decode(804), instance.Properties[StringResources.Base64Codec.Decode(804)].Value.ToString(), "");
                else
                    section.SetEntry(StringResources.Base64Codec.Decode(804), "", "");

                if (instance.Properties[StringResources.Base64Codec.Decode(822)].Value != null)
                    section.SetEntry(StringResources.Base64Codec.Decode(822), instance.Properties[StringResources.Base64Codec.Decode(822)].Value.ToString(), "");
                else
                    section.SetEntry(StringResources.Base64Codec.Decode(822), "", "");

                // Each section is attached under report.CurrentSection, so the sections appear in
                // the order the three classes are queried.
                AddSection(report.CurrentSection(), section);
                break;
            }

            // Reuses the same variables for the second class. Its section records only one
            // property.
            managementClass = new ManagementClass(StringResources.Base64Codec.Decode(860));
            instances = managementClass.GetInstances();

            foreach (ManagementObject instance in instances)
            {
                ConfigSection section = new ConfigSection(StringResources.Base64Codec.Decode(894));

                if (instance.Properties[StringResources.Base64Codec.Decode(776)].Value != null)
                    section.SetEntry(StringResources.Base64Codec.Decode(776), instance.Properties[StringResources.Base64Codec.Decode(776)].Value.ToString(), "");
                else
                    section.SetEntry(StringResources.Base64Codec.Decode(776), "", "");

                AddSection(report.CurrentSection(), section);
                break;
            }

            managementClass = new ManagementClass(StringResources.Base64Codec.Decode(908));
            instances = managementClass.GetInstances();

            foreach (ManagementObject instance in instances)
            {
                // The third class contributes three properties, checked with the same
                // null-to-empty rule as above.
                ConfigSection section = new ConfigSection(StringResources.Base64Codec.Decode(942));

                if (instance.Properties[StringResources.Base64Codec.Decode(776)].Value != null)
                    section.SetEntry(StringResources.Base64Codec.Decode(776), instance.Properties[StringResources.Base64Codec.Decode(776)].Value.ToString(), "");
                else
                    section.SetEntry(StringResources.Base64Codec.Decode(776), "", "");

                if (instance.Properties[StringResources.Base64Codec.Decode(28)].Value != null)
                    section.SetEntry(StringResources.Base64Codec.Decode(28), instance.Properties[StringResources.Base64Codec.Decode(28)].Value.ToString(), "");
                else
                    section.SetEntry(StringResources.Base64Codec.Decode(28), "", "");

                if (instance.Properties[StringResources.Base64Codec.Decode(964)].Value != null)
                    section.SetEntry(StringResources.Base64Codec.Decode(964), instance.Properties[StringResources.Base64Codec.Decode(964)].Value.ToString(), "");
                else
                    section.SetEntry(StringResources.Base64Codec.Decode(964), "", "");

                AddSection(report.CurrentSection(), section);
                break;
            }

            // SaveReport writes through the StreamWriter into output. ToArray returns whatever
            // bytes the buffer holds after that call.
            MemoryStream output = new MemoryStream();
            StreamWriter streamWriter = new StreamWriter(output);
            SaveReport(report, streamWriter);

            return output.ToArray();
        }
        /// <summary>
        /// Converts text to bytes with the encoding from GetTextEncoding and hashes them with
        /// SHA-256. It returns InflateToHex's string for the 32-byte digest.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ComputeSha256Hex(string text)
        {
            byte[] data, hash;

            data = (byte[])GetBytes(GetTextEncoding(), text);

            HashAlgorithm algorithm;
            // Tries the provider constructor first; if it throws, SHA256.Create supplies another
            // implementation. Both give the same digest for the same bytes.
            try
            {
                algorithm = new SHA256CryptoServiceProvider();
            }
            catch
            {
                algorithm = SHA256.Create();
            }

            hash = algorithm.ComputeHash(data);

            return InflateToHex(hash);
        }
	}
}
