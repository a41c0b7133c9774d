/*
 * Implements RSA on CollectionTypes.BigNumber, together with a set of thin wrapper methods. Each
 * ColorEncoder member casts any object arguments to the type it needs and performs exactly one
 * operation. That operation is either a framework call (strings, encodings, ArrayList, WMI
 * enumeration, Color) or a call into another CollectionTypes member. All members are marked
 * NoInlining so each stays a separate call. RsaKeyProvider holds the key as BigNumber fields,
 * filled by FromXmlString or ImportParameters, and uses them for raw modular exponentiation;
 * VerifyPkcs1Hash builds on EncryptPkcs1 to check a signature block against an 18-byte prefix and
 * a 16-byte hash.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using System.Xml;

namespace Licensing
{
    internal sealed partial class CollectionTypes
    {
        internal partial class ColorEncoder
        {
            /// <summary>
            /// Passes the four flags through unchanged, in the same order, to BuildTokenString and
            /// returns its result boxed as object.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardFourFlags(bool first, bool second, bool third, bool fourth)
            {
              return (object) CollectionTypes.BuildTokenString(first, second, third, fourth);
            }

            /// <summary>
            /// The argument must be a string or null, otherwise the cast throws
            /// InvalidCastException before Crc32.HashAsciiString is reached.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object HashStringToBytes(object text)
            {
              return (object) CollectionTypes.Crc32.HashAsciiString((string) text);
            }

            /// <summary>
            /// Same pass-through shape as ForwardFourFlags, but the target is BuildLabelString.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardFlagsToCore(bool first, bool second, bool third, bool fourth)
            {
              return (object) CollectionTypes.BuildLabelString(first, second, third, fourth);
            }

            /// <summary>
            /// Forwards the flags in order to BuildKeyString.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardFlagsToEat(bool first, bool second, bool third, bool fourth)
            {
              return (object) CollectionTypes.BuildKeyString(first, second, third, fourth);
            }

            /// <summary>
            /// Forwards the flags in order to BuildIdentityKey.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardFlagsToFfh(bool first, bool second, bool third, bool fourth)
            {
              return (object) CollectionTypes.BuildIdentityKey(first, second, third, fourth);
            }

            /// <summary>
            /// Forwards the flags in order to BuildFallbackKey.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardFlagsToU5(bool first, bool second, bool third, bool fourth)
            {
              return (object) CollectionTypes.BuildFallbackKey(first, second, third, fourth);
            }

            /// <summary>
            /// Takes no input and only triggers Bootstrap.StartupTrigger.Preload, so any effect
            /// comes from that call.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RunStartupCheck()
            {
              Bootstrap.StartupTrigger.Preload();
            }

            /// <summary>
            /// string.Concat treats a null part as empty, so only a non-string argument fails, and
            /// it fails at the cast.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatThreeStrings(object first, object second, object third)
            {
              return (object) string.Concat((string) first, (string) second, (string) third);
            }

            /// <summary>
            /// Convert.ToByte(string) returns 0 for null, throws FormatException for non-numeric
            /// text and OverflowException outside 0 to 255; for example "300" overflows.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static byte ConvertStringToByte(object text)
            {
              return Convert.ToByte((string) text);
            }

            /// <summary>
            /// Color.FromArgb with three components sets alpha to 255 and throws ArgumentException
            /// when any component is outside 0 to 255.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Color MakeColorFromArgb(int red, int green, int blue)
            {
              return Color.FromArgb(red, green, blue);
            }

            /// <summary>
            /// Uses the current culture's casing rules, so the result can vary with the thread
            /// culture.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToUpperString(object text)
            {
              return (object) ((string) text).ToUpper();
            }

            /// <summary>
            /// string.Replace throws if oldValue is null or empty; a null newValue removes every
            /// occurrence.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ReplaceInString(object text, object oldValue, object newValue)
            {
              return (object) ((string) text).Replace((string) oldValue, (string) newValue);
            }

            /// <summary>
            /// Throws NullReferenceException when text is null, because Length is read directly.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetStringLength(object text)
            {
              return ((string) text).Length;
            }

            /// <summary>
            /// Calls CollectIdentifiers and discards any result.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RunLocalHelper()
            {
              CollectIdentifiers();
            }

            /// <summary>
            /// Uses the string inequality operator, which compares by value and accepts nulls on
            /// either side.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool StringNotEquals(object left, object right)
            {
              return (string) left != (string) right;
            }

            /// <summary>
            /// ArrayList.Contains compares with Equals, so two distinct strings with the same text
            /// count as a match.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool ListContains(object list, object item)
            {
              return ((ArrayList) list).Contains(item);
            }

            /// <summary>
            /// Returns the shared UTF-16 little-endian encoding instance, which produces two bytes
            /// per char from GetBytes.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetUnicodeEncoding() => (object) Encoding.Unicode;

            /// <summary>
            /// Returns whatever ReadFirstInstanceValue produces, without any conversion.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetCachedValue()
            {
              return CollectionTypes.ReadFirstInstanceValue();
            }

            /// <summary>
            /// Used together with GetUnicodeEncoding: with that encoding, "AB" becomes four bytes.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object EncodingGetBytes(object encoding, object text)
            {
              return (object) ((Encoding) encoding).GetBytes((string) text);
            }

            /// <summary>
            /// Returns the result of BuildCompositeKey as is.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSecondaryValue()
            {
              return CollectionTypes.BuildCompositeKey();
            }

            /// <summary>
            /// Hands a byte array to Base64Codec.Encode; the argument must be byte[] or null for
            /// the cast to succeed.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object EncodeBase64(object bytes)
            {
              return StringResources.Base64Codec.Encode((byte[]) bytes);
            }

            /// <summary>
            /// Returns the result of EnvironmentInfo.GetMacAddress untouched.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEnvironmentValue()
            {
              return CollectionTypes.EnvironmentInfo.GetMacAddress();
            }

            /// <summary>
            /// Returns the zero-based index the item was stored at, which equals the list's count
            /// before the add.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int ListAdd(object list, object item)
            {
              return ((ArrayList) list).Add(item);
            }

            /// <summary>
            /// The WMI wrappers are meant to be called in this order: get the enumerator here, call
            /// MoveEnumeratorNext before each GetEnumeratorCurrent, then release it through
            /// DisposeObject.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetManagementEnumerator(object collection)
            {
              return (object) ((ManagementObjectCollection) collection).GetEnumerator();
            }

            /// <summary>
            /// Valid only after MoveEnumeratorNext has returned true.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEnumeratorCurrent(object enumerator)
            {
              return (object) ((ManagementObjectCollection.ManagementObjectEnumerator) enumerator).Current;
            }

            /// <summary>
            /// Property lookup by name on a WMI object; an unknown name throws ManagementException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetManagementProperty(object managementObject, object propertyName)
            {
              return ((ManagementBaseObject) managementObject)[(string) propertyName];
            }

            /// <summary>
            /// Returns false once the collection is exhausted.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool MoveEnumeratorNext(object enumerator)
            {
              return ((ManagementObjectCollection.ManagementObjectEnumerator) enumerator).MoveNext();
            }

            /// <summary>
            /// Any object passed here must implement IDisposable, otherwise the cast throws.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void DisposeObject(object disposable)
            {
              ((IDisposable) disposable).Dispose();
            }

            /// <summary>
            /// Returns the result of ResolveBoardId as is.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetTelemetryValue()
            {
              return CollectionTypes.ResolveBoardId();
            }

            /// <summary>
            /// Returns the result of ReadSerialNumber2 as is.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetDiagnosticsValue()
            {
              return CollectionTypes.ReadSerialNumber2();
            }

            /// <summary>
            /// ManagementObjectSearcher.Get runs the searcher's WMI query and returns the
            /// collection that GetManagementEnumerator walks.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object RunManagementQuery(object searcher)
            {
              return ((ManagementObjectSearcher) searcher).Get();
            }

            /// <summary>
            /// Value comparison through the string equality operator; two nulls compare equal.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool StringEquals(object left, object right)
            {
              return (string) left == (string) right;
            }

            /// <summary>
            /// Trim removes leading and trailing whitespace only, not inner spaces.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object TrimString(object text)
            {
              return (object) ((string) text).Trim();
            }

            /// <summary>
            /// Throws IndexOutOfRangeException unless index is between 0 and Length minus 1.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static char GetCharAt(object text, int index)
            {
              return ((string) text)[index];
            }

            /// <summary>
            /// Convert.ToChar(int) throws OverflowException outside 0 to 65535; for example, 65
            /// gives 'A'.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static char IntToChar(int value) => Convert.ToChar(value);

            /// <summary>
            /// Only calls AppBootstrap.Bootstrapper.Start.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RunTraceHelper()
            {
              AppBootstrap.Bootstrapper.Start();
            }
        }

        internal partial class RsaKeyProvider : RSA
        {
            /// <summary>
            /// Shared by every instance; VerifyPkcs1Hash compares its first 18 bytes with the start
            /// of the decoded digest section, and offset 13 must hold zero for any signature to
            /// pass.
            /// </summary>
            private static byte[] digestPrefix;
            /// <summary>
            /// Expected block length for all raw operations; inputs of any other length are
            /// rejected, and outputs are padded to it.
            /// </summary>
            private int keySizeBytes;
            private CollectionTypes.BigNumber modulus;
            private CollectionTypes.BigNumber exponent;
            /// <summary>
            /// The next five fields hold the private key's factor-based parts; each is null when
            /// the source key lacks it.
            /// </summary>
            private CollectionTypes.BigNumber primeP;
            private CollectionTypes.BigNumber primeQ;
            private CollectionTypes.BigNumber exponentP;
            private CollectionTypes.BigNumber exponentQ;
            private CollectionTypes.BigNumber coefficient;
            private CollectionTypes.BigNumber privateExponent;

            /// <summary>
            /// Integer division drops any remainder: 1024 gives 128 bytes, while 1020 gives 127.
            /// The runtime setup runs first, only when IsRuntimeReady reports false, and the
            /// instance is registered before the size is stored.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public RsaKeyProvider(int keySize)
            {
              if (!IsRuntimeReady())
                InitializeRuntime();
              RegisterInstance(this);
              this.keySizeBytes = keySize / 8;
            }

            /// <summary>
            /// Every key field is cleared first, so values from a previously loaded key never mix
            /// with the new one; disabling the XmlResolver keeps the reader from resolving external
            /// resources.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void FromXmlString(string xmlString)
            {
              StringReader stringReader = new StringReader(xmlString);
              XmlTextReader xmlTextReader = new XmlTextReader((TextReader) stringReader);
              xmlTextReader.XmlResolver = null;
              this.privateExponent = null;
              this.coefficient = null;
              this.exponentQ = null;
              this.exponentP = null;
              this.primeQ = null;
              this.primeP = null;
              this.exponent = null;
              this.modulus = null;
              while (true)
              {
                XmlNodeType nodeType = MoveToContent(xmlTextReader);
                switch (nodeType)
                {
                  case XmlNodeType.Element:
                    string elementName = (string) ReadElementName(xmlTextReader);
                    // Each TryReadElement call checks the current element name against one
                    // expected name; on a match it fills that field, and continue moves on to the
                    // next node without skipping.
                    if (TryReadElement(xmlTextReader, elementName, StringResources.Base64Codec.GetString(1790), ref this.modulus)
                        || TryReadElement(xmlTextReader, elementName, (string) GetResourceString(1808), ref this.exponent)
                        || TryReadElement(xmlTextReader, elementName, (string) GetResourceString(1828), ref this.primeP)
                        || TryReadElement(xmlTextReader, elementName, (string) GetResourceString(1834), ref this.primeQ)
                        || TryReadElement(xmlTextReader, elementName, (string) GetResourceString(1840), ref this.exponentP)
                        || TryReadElement(xmlTextReader, elementName, (string) GetResourceString(1848), ref this.exponentQ)
                        || TryReadElement(xmlTextReader, elementName, StringResources.Base64Codec.GetString(1856), ref this.coefficient)
                        || TryReadElement(xmlTextReader, elementName, (string) GetResourceString(1876), ref this.privateExponent))
                      continue;
                    // Elements whose names match none of the expected names are skipped, so
                    // unknown tags are tolerated.
                    SkipElement(xmlTextReader);
                    break;
                  // Reaching XmlNodeType.None is the normal end of input and the only way the loop
                  // returns.
                  case XmlNodeType.None:
                    return;
                  case XmlNodeType.EndElement:
                    xmlTextReader.ReadEndElement();
                    break;
                  // Any other node type found between elements ends parsing with
                  // ArgumentException.
                  default:
                    throw new ArgumentException();
                }
              }
            }

            /// <summary>
            /// Modulus and Exponent are always wrapped, so they are required; each private part
            /// becomes null when its array is null, which allows a public-only import.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void ImportParameters(RSAParameters parameters)
            {
              this.modulus = new CollectionTypes.BigNumber(parameters.Modulus);
              this.exponent = new CollectionTypes.BigNumber(parameters.Exponent);
              this.primeP = object.ReferenceEquals((object) parameters.P, (object) null) ? (CollectionTypes.BigNumber) null : new CollectionTypes.BigNumber(parameters.P);
              this.primeQ = AreSame(parameters.Q, (object) null) ? (CollectionTypes.BigNumber) null : new CollectionTypes.BigNumber(parameters.Q);
              this.exponentP = AreSame(parameters.DP, (object) null) ? (CollectionTypes.BigNumber) null : new CollectionTypes.BigNumber(parameters.DP);
              this.exponentQ = object.ReferenceEquals((object) parameters.DQ, (object) null) ? (CollectionTypes.BigNumber) null : new CollectionTypes.BigNumber(parameters.DQ);
              this.coefficient = object.ReferenceEquals((object) parameters.InverseQ, (object) null) ? (CollectionTypes.BigNumber) null : new CollectionTypes.BigNumber(parameters.InverseQ);
              this.privateExponent = AreSame(parameters.D, (object) null) ? (CollectionTypes.BigNumber) null : new CollectionTypes.BigNumber(parameters.D);
            }

            /// <summary>
            /// With includePrivateParameters true, primeP and exponentP must be loaded, because
            /// ToByteArray is called on them directly; a null field there throws
            /// NullReferenceException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override RSAParameters ExportParameters(bool includePrivateParameters)
            {
              RSAParameters rsaParameters = new RSAParameters();
              rsaParameters.Modulus = (byte[]) BigNumberToBytes(this.modulus);
              rsaParameters.Exponent = (byte[]) BigNumberToBytes(this.exponent);
              if (includePrivateParameters)
              {
                rsaParameters.P = this.primeP.ToByteArray();
                rsaParameters.Q = (byte[]) BigNumberToBytes(this.primeQ);
                rsaParameters.DP = this.exponentP.ToByteArray();
                rsaParameters.DQ = (byte[]) BigNumberToBytes(this.exponentQ);
                rsaParameters.InverseQ = (byte[]) BigNumberToBytes(this.coefficient);
                rsaParameters.D = (byte[]) BigNumberToBytes(this.privateExponent);
              }
              return rsaParameters;
            }

            /// <summary>
            /// Performs the raw public operation data^exponent mod modulus with no padding added or
            /// removed. Input must be exactly keySizeBytes long and numerically below the modulus.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] EncryptPkcs1(byte[] data)
            {
              if (data.Length != this.keySizeBytes)
                throw new ArgumentException((string) GetResourceString(1882));
              if (AreSame((object) this.modulus, (object) null))
                throw new ArgumentException(StringResources.Base64Codec.GetString(1954));
              CollectionTypes.BigNumber value = new CollectionTypes.BigNumber(data);
              if (IsGreaterOrEqual(value, this.modulus))
                throw new ArgumentException((string) GetResourceString(1980));
              value = value.ModPow(this.exponent, this.modulus);
              // The numeric result can have fewer bytes than the key, for example 127 for a
              // 128-byte key when the top byte is zero. It is padded back to keySizeBytes so
              // callers can index a fixed-size block.
              byte[] result = (byte[]) BigNumberToBytes(value);
              return PadToLength(result, this.keySizeBytes);
            }

            /// <summary>
            /// Mirror of EncryptPkcs1 using the private exponent. Without a loaded private exponent
            /// it throws before any arithmetic.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] DecryptPkcs1(byte[] data)
            {
              if (data.Length != this.keySizeBytes)
                throw new ArgumentException((string) GetResourceString(1882));
              if (object.ReferenceEquals((object) this.privateExponent, (object) null))
                throw new ArgumentException((string) GetResourceString(2026));
              CollectionTypes.BigNumber value = new CollectionTypes.BigNumber(data);
              if (IsGreaterOrEqual(value, this.modulus))
                throw new ArgumentException((string) GetResourceString(1980));
              value = value.ModPow(this.privateExponent, this.modulus);
              byte[] result = (byte[]) BigNumberToBytes(value);
              return PadToLength(result, this.keySizeBytes);
            }

            /// <summary>
            /// Recovers the signed block with the public key and checks its layout: a 00 01 header,
            /// a run of FF bytes ending at a 00 separator, then exactly 34 bytes, made up of the
            /// 18-byte prefix followed by the 16-byte hash.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool VerifyPkcs1Hash(byte[] hash, byte[] signature)
            {
              int signatureLength = signature.Length;
              if (signatureLength != this.keySizeBytes)
                return false;
              byte[] block = this.EncryptPkcs1(signature);
              if (block[0] != (byte) 0)
                return false;
              if (block[1] != (byte) 1)
                return false;
              int blockLength = block.Length;
              int index = 2;
              while (true)
              {
                // Reaching the last byte without finding the zero separator means the block is
                // malformed.
                if (index >= blockLength - 1)
                  return false;
                byte value = block[index];
                if (value == (byte) 0)
                  break;
                if (value != byte.MaxValue)
                  return false;
                ++index;
              }
              // Steps past the separator. For a 128-byte block with 91 FF bytes, the separator
              // sits at index 93, index becomes 94, and 128 - 94 = 34 remain.
              ++index;
              int remaining = blockLength - index;
              if (remaining != 34)
                return false;
              // A byte of 5 is required at offset 13 of the digest section and is then zeroed in
              // the local block. This makes the following prefix comparison expect zero at that
              // offset.
              if (block[index + 13] != (byte) 5)
                return false;
              block[index + 13] = (byte) 0;
              if (!RangesEqual(block, index, RsaKeyProvider.digestPrefix, 0, 18))
                return false;
              // Compares the 16 bytes after the prefix with the first 16 bytes of hash.
              return RangesEqual(block, index + 18, hash, 0, 16);
            }

            /// <summary>
            /// Computes the digest of data with ComputeDigest and checks the signature against it
            /// through VerifyPkcs1Hash.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool VerifyData(byte[] data, byte[] signature)
            {
              byte[] digest = (byte[]) ComputeDigest(data);
              return this.VerifyPkcs1Hash(digest, signature);
            }

            /// <summary>
            /// The RSA base-class raw hooks map straight onto the unpadded operations above, so the
            /// same length and range checks apply.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override byte[] EncryptValue(byte[] rgb) => this.EncryptPkcs1(rgb);

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override byte[] DecryptValue(byte[] rgb) => this.DecryptPkcs1(rgb);

            /// <summary>
            /// Returns a name read from the resource strings instead of a literal.
            /// </summary>
            public override string KeyExchangeAlgorithm
            {
              [MethodImpl(MethodImplOptions.NoInlining)] get
              {
                return (string) GetResourceString(2068);
              }
            }

            /// <summary>
            /// Also read from the resource strings.
            /// </summary>
            public override string SignatureAlgorithm
            {
              [MethodImpl(MethodImplOptions.NoInlining)] get
              {
                return (string) GetResourceString(2102);
              }
            }
        }
    }
}
