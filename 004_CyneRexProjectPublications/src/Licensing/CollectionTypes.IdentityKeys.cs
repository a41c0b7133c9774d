/*
 * Builds a machine identity string from up to four sources and reads a device serial through the
 * System.Management classes. BuildIdentityKey and BuildFallbackKey walk four slots in a fixed
 * order. An enabled slot appends two bytes taken from cQji5b6af applied to the UTF-16 bytes of one
 * source method's result; a disabled slot derives its two bytes the same way from the key built so
 * far. A closing pair is then derived from the whole key, and the two builders differ only in the
 * method feeding the fourth slot. ReadFilteredSerial and ReadSerial query the management instances
 * on their first call, cache the result in a static field guarded by a static flag, and return
 * that cached value on every later call.
 */
using System;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
    internal sealed partial class CollectionTypes
    {
        /// <summary>
        /// Returns five two-byte groups; with useFirst true there are four separators between them,
        /// and with useFirst false the first group is replaced by the resource string
        /// fAX2xRlfe(1004) with no separator after it. Slots run strictly in order because each
        /// disabled slot hashes the text already in key, so reordering or changing any earlier slot
        /// changes every later group. For example, with all flags true the result is the first
        /// pair, separator, second pair, separator, third pair, separator, fourth pair, separator,
        /// then the closing pair.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildIdentityKey(bool useFirst, bool useSecond, bool useThird, bool useFourth)
        {
            String format = StringResources.Base64Codec.fAX2xRlfe(996);
            String separator = StringResources.Base64Codec.fAX2xRlfe(990);
            String key = "";
            // Sets a process-wide static, so RSACryptoServiceProvider instances created afterwards
            // anywhere in the process use the machine key store rather than the user store.
            RSACryptoServiceProvider.UseMachineKeyStore = true;

            if (useFirst == true)
            {
                // Only indexes 3 and 11 are read, so the array from cQji5b6af must hold at least
                // 12 bytes; a shorter one throws IndexOutOfRangeException, which is not caught
                // here.
                byte[] firstBytes = StringResources.Base64Codec.cQji5b6af(Encoding.Unicode.GetBytes(f5PU4AYGdva30Q79uX5()));
                key = key + firstBytes[3].ToString(format);
                key = key + firstBytes[11].ToString(format) + separator;
            }
            else
            {
                // No separator is appended here, so the next slot's two bytes follow this string
                // directly.
                key = StringResources.Base64Codec.fAX2xRlfe(1004);
            }

            if (useSecond == true)
            {
                byte[] secondBytes = StringResources.Base64Codec.cQji5b6af(Encoding.Unicode.GetBytes(qlGPWWY2qdIIQLG3U0P()));
                key = key + secondBytes[3].ToString(format);
                key = key + secondBytes[11].ToString(format) + separator;
            }
            else
            {
                // Derives the slot from the key so far, which is either the first pair plus
                // separator or the fAX2xRlfe(1004) string; index 15 needs an array of at least 16
                // bytes.
                byte[] keyBytes = StringResources.Base64Codec.cQji5b6af(Encoding.Unicode.GetBytes(key));
                key = key + keyBytes[15].ToString(format);
                key = key + keyBytes[7].ToString(format) + separator;
            }

            if (useThird == true)
            {
                byte[] thirdBytes = StringResources.Base64Codec.cQji5b6af(Encoding.Unicode.GetBytes(rcWMxWYyYyUDH2p2QYI()));
                key = key + thirdBytes[3].ToString(format);
                key = key + thirdBytes[11].ToString(format) + separator;
            }
            else
            {
                // Uses indexes 2 and 14 instead of 15 and 7, so this slot still differs from the
                // second slot's fallback even though both hash the current key.
                byte[] keyBytes = StringResources.Base64Codec.cQji5b6af(Encoding.Unicode.GetBytes(key));
                key = key + keyBytes[2].ToString(format);
                key = key + keyBytes[14].ToString(format) + separator;
            }

            if (useFourth == true)
            {
                byte[] fourthBytes = StringResources.Base64Codec.cQji5b6af(Encoding.Unicode.GetBytes(XnP3JuYMAc3SLIgVpJj()));
                key = key + fourthBytes[3].ToString(format);
                key = key + fourthBytes[11].ToString(format) + separator;
            }
            else
            {
                // Indexes 1 and 9 match the closing pair below, but the input differs because key
                // has grown by this point.
                byte[] keyBytes = StringResources.Base64Codec.cQji5b6af(Encoding.Unicode.GetBytes(key));
                key = key + keyBytes[1].ToString(format);
                key = key + keyBytes[9].ToString(format) + separator;
            }

            // The closing pair is computed over the full key, including the last separator, and is
            // appended without a trailing separator.
            byte[] finalBytes = StringResources.Base64Codec.cQji5b6af(Encoding.Unicode.GetBytes(key));
            key = key + finalBytes[1].ToString(format);
            key = key + finalBytes[9].ToString(format);
            return key;
        }

        /// <summary>
        /// Follows the same slot order, byte indexes and fallbacks as BuildIdentityKey, so for
        /// equal flags both results match in every slot except the fourth. With useFourth false the
        /// two methods return the same string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildFallbackKey(bool useFirst, bool useSecond, bool useThird, bool useFourth)
        {
            String format = StringResources.Base64Codec.fAX2xRlfe(996);
            String separator = StringResources.Base64Codec.fAX2xRlfe(990);
            String key = "";
            RSACryptoServiceProvider.UseMachineKeyStore = true;

            if (useFirst == true)
            {
                byte[] firstBytes = StringResources.Base64Codec.cQji5b6af(Encoding.Unicode.GetBytes(f5PU4AYGdva30Q79uX5()));
                key = key + firstBytes[3].ToString(format);
                key = key + firstBytes[11].ToString(format) + separator;
            }
            else
            {
                key = StringResources.Base64Codec.fAX2xRlfe(1004);
            }

            if (useSecond == true)
            {
                byte[] secondBytes = StringResources.Base64Codec.cQji5b6af(Encoding.Unicode.GetBytes(qlGPWWY2qdIIQLG3U0P()));
                key = key + secondBytes[3].ToString(format);
                key = key + secondBytes[11].ToString(format) + separator;
            }
            else
            {
                byte[] keyBytes = StringResources.Base64Codec.cQji5b6af(Encoding.Unicode.GetBytes(key));
                key = key + keyBytes[15].ToString(format);
                key = key + keyBytes[7].ToString(format) + separator;
            }

            if (useThird == true)
            {
                byte[] thirdBytes = StringResources.Base64Codec.cQji5b6af(Encoding.Unicode.GetBytes(rcWMxWYyYyUDH2p2QYI()));
                key = key + thirdBytes[3].ToString(format);
                key = key + thirdBytes[11].ToString(format) + separator;
            }
            else
            {
                byte[] keyBytes = StringResources.Base64Codec.cQji5b6af(Encoding.Unicode.GetBytes(key));
                key = key + keyBytes[2].ToString(format);
                key = key + keyBytes[14].ToString(format) + separator;
            }

            if (useFourth == true)
            {
                // This is the only source that differs from BuildIdentityKey, where the fourth
                // slot reads XnP3JuYMAc3SLIgVpJj instead.
                byte[] fourthBytes = StringResources.Base64Codec.cQji5b6af(Encoding.Unicode.GetBytes(BcY1XdYP21jd1rSLNA7()));
                key = key + fourthBytes[3].ToString(format);
                key = key + fourthBytes[11].ToString(format) + separator;
            }
            else
            {
                byte[] keyBytes = StringResources.Base64Codec.cQji5b6af(Encoding.Unicode.GetBytes(key));
                key = key + keyBytes[1].ToString(format);
                key = key + keyBytes[9].ToString(format) + separator;
            }

            byte[] finalBytes = StringResources.Base64Codec.cQji5b6af(Encoding.Unicode.GetBytes(key));
            key = key + finalBytes[1].ToString(format);
            key = key + finalBytes[9].ToString(format);
            return key;
        }

        /// <summary>
        /// The flag is set before the query runs, so a failure caches an empty string and is never
        /// retried in this process.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadFilteredSerial()
        {
            if (rbs7BIdvo5 == false)
            {
                rbs7BIdvo5 = true;
                try
                {
                    String serial = String.Empty;
                    String serialName = StringResources.Base64Codec.fAX2xRlfe(1052);
                    String descriptionName = StringResources.Base64Codec.fAX2xRlfe(1096);
                    String statusName = StringResources.Base64Codec.fAX2xRlfe(1140);
                    // The class name comes from fAX2xRlfe(1018); GetInstances returns every
                    // instance of that class.
                    ManagementClass managementClass = new ManagementClass(StringResources.Base64Codec.fAX2xRlfe(1018));
                    ManagementObjectCollection instances = managementClass.GetInstances();
                    // Takes the first instance whose serial survives every filter below.
                    // Exceptions from a single instance are swallowed, so the loop moves on to the
                    // next one.
                    foreach (ManagementObject instance in instances)
                    {
                        try
                        {
                            // Once serial is non-empty, later iterations do nothing. If a lookup
                            // throws after the serial was read, the value read so far is kept.
                            if (serial == String.Empty)
                            {
                                if (instance.Properties[serialName] == null || instance.Properties[serialName].Value == null)
                                {
                                    continue;
                                }
                                serial = instance.Properties[serialName].Value.ToString();
                                // A serial containing the fAX2xRlfe(1078) substring is rejected
                                // but not skipped, so the description and status checks still run
                                // before the reset at the end.
                                if (serial.Length > 0 && serial.IndexOf(StringResources.Base64Codec.fAX2xRlfe(1078)) >= 0)
                                {
                                    serial = "";
                                }
                                if (instance.Properties[descriptionName] != null && instance.Properties[descriptionName].Value != null)
                                {
                                    // The description passes through WBlRTTYxBBs4fJukoK4 before
                                    // the substring search, and the test runs only when the
                                    // description property and its value are both present.
                                    if (WBlRTTYxBBs4fJukoK4(instance.Properties[descriptionName].Value.ToString()).IndexOf(StringResources.Base64Codec.fAX2xRlfe(1118)) >= 0)
                                    {
                                        serial = "";
                                    }
                                }
                                if (instance.Properties[statusName] != null && instance.Properties[statusName].Value != null)
                                {
                                    // Two status values are rejected; a missing status property or
                                    // value does not reject the serial.
                                    if (instance.Properties[statusName].Value.ToString() == StringResources.Base64Codec.fAX2xRlfe(1170))
                                    {
                                        serial = "";
                                    }
                                    if (instance.Properties[statusName].Value.ToString() == StringResources.Base64Codec.fAX2xRlfe(1180))
                                    {
                                        serial = "";
                                    }
                                }
                                if (serial.Length != 0)
                                {
                                    break;
                                }
                                // Resets a rejected serial so that the next instance is examined.
                                serial = String.Empty;
                            }
                        }
                        catch
                        {
                        }
                    }
                    GQw79PuhZB = serial;
                    if (GQw79PuhZB.Length > 0)
                    {
                        // Keeps only the text after the last backslash; for example "A\B\C"
                        // becomes "C", and a serial without a backslash is unchanged.
                        String[] parts = GQw79PuhZB.Split('\\');
                        GQw79PuhZB = parts[parts.Length - 1];
                    }
                }
                catch
                {
                    GQw79PuhZB = "";
                }
            }
            return GQw79PuhZB;
        }

        /// <summary>
        /// Works like ReadFilteredSerial but has no description filter, and it caches the result in
        /// its own flag and field, so the two results can differ on the same machine.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadSerial()
        {
            if (rKy73MnGVl == false)
            {
                rKy73MnGVl = true;
                try
                {
                    String serial = String.Empty;
                    String serialName = StringResources.Base64Codec.fAX2xRlfe(1052);
                    String statusName = StringResources.Base64Codec.fAX2xRlfe(1140);
                    ManagementClass managementClass = new ManagementClass(StringResources.Base64Codec.fAX2xRlfe(1018));
                    ManagementObjectCollection instances = managementClass.GetInstances();
                    foreach (ManagementObject instance in instances)
                    {
                        try
                        {
                            if (serial == String.Empty)
                            {
                                if (instance.Properties[serialName] == null || instance.Properties[serialName].Value == null)
                                {
                                    continue;
                                }
                                serial = instance.Properties[serialName].Value.ToString();
                                // Same substring rejection as in ReadFilteredSerial, applied
                                // before the status check.
                                if (serial.Length > 0 && serial.IndexOf(StringResources.Base64Codec.fAX2xRlfe(1078)) >= 0)
                                {
                                    serial = "";
                                }
                                if (instance.Properties[statusName] != null && instance.Properties[statusName].Value != null)
                                {
                                    if (instance.Properties[statusName].Value.ToString() == StringResources.Base64Codec.fAX2xRlfe(1170))
                                    {
                                        serial = "";
                                    }
                                    if (instance.Properties[statusName].Value.ToString() == StringResources.Base64Codec.fAX2xRlfe(1180))
                                    {
                                        serial = "";
                                    }
                                }
                                // Stops at the first accepted serial; later instances are never
                                // examined.
                                if (serial.Length != 0)
                                {
                                    break;
                                }
                                serial = String.Empty;
                            }
                        }
                        catch
                        {
                        }
                    }
                    X5u7eAyB5N = serial;
                    if (X5u7eAyB5N.Length > 0)
                    {
                        // An empty serial skips the split, so the cached value stays an empty
                        // string.
                        String[] parts = X5u7eAyB5N.Split('\\');
                        X5u7eAyB5N = parts[parts.Length - 1];
                    }
                }
                catch
                {
                    // Any failure outside the per-instance handler, such as creating the
                    // management class, leaves the cached serial empty.
                    X5u7eAyB5N = "";
                }
            }
            return X5u7eAyB5N;
        }
    }
}
