/*
 * Reads identifying strings from WMI classes and from other reader methods, then keeps each result
 * in a static field guarded by a boolean flag, so that once a flag is set later calls return the
 * stored value without querying again. Three query methods follow one pattern: they enumerate the
 * instances of one WMI class, return the first non-empty string value of one property, and fall
 * back to an empty string. ReadSerialNumber adds a selection rule and some cleanup of the value.
 * The composite methods join cached pieces with a separator taken from StringResources.
 */
using System;
using System.Management;
using System.Runtime.CompilerServices;

namespace Licensing
{
    internal sealed partial class CollectionTypes
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadSerialNumber()
        {
            // The flag is set only after the whole attempt, so a first call that fails still marks
            // the serial as loaded.
            if (!resourceCache09Loaded)
            {
                try
                {
                    // The value from ReadSerialSource wins if it is non-empty. Only an empty
                    // result leads to the WMI fallback below. A null result would throw on Length,
                    // skip the assignment to cachedSerial and land in the outer catch.
                    string empty = ReadSerialSource();
                    if (empty.Length == 0)
                    {
                        empty = string.Empty;
                        // The class name and all property names in this method are string
                        // resources looked up by index.
                        ManagementClass managementClass = new ManagementClass(
                            StringResources.Base64Codec.GetString(1492));
                        ManagementObjectCollection instances = managementClass.GetInstances();
                        ManagementObjectCollection.ManagementObjectEnumerator managementObjectEnumerator =
                            instances.GetEnumerator();
                        try
                        {
                            while (managementObjectEnumerator.MoveNext())
                            {
                                ManagementObject managementObject = (ManagementObject)
                                    managementObjectEnumerator.Current;
                                // This check comes after MoveNext, so once a serial has been
                                // found, one more instance is fetched before the loop exits.
                                if (empty != string.Empty)
                                {
                                    break;
                                }

                                try
                                {
                                    // An instance qualifies only if its resource-1562 property is
                                    // present and true and its resource-1584 property is present
                                    // with a non-empty string form. A missing or non-boolean flag
                                    // value makes the cast throw, and the inner catch then skips
                                    // that instance.
                                    if (managementObject[StringResources.Base64Codec.GetString(1562)] != null &&
                                        (bool)managementObject[StringResources.Base64Codec.GetString(1562)] &&
                                        managementObject[StringResources.Base64Codec.GetString(1584)] != null &&
                                        managementObject[StringResources.Base64Codec.GetString(1584)].ToString().Length > 0)
                                    {
                                        // The raw value is first passed through NormalizeSerial.
                                        // Every occurrence of the resource-1608 string is then
                                        // removed from the normalized text.
                                        empty = NormalizeSerial(
                                            managementObject[StringResources.Base64Codec.GetString(1584)].ToString());
                                        empty = empty.Replace(StringResources.Base64Codec.GetString(1608), "");
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        finally
                        {
                            // The enumerator is disposed even when the loop exits by break or by
                            // an exception.
                            if (managementObjectEnumerator != null)
                            {
                                ((IDisposable)managementObjectEnumerator).Dispose();
                            }
                        }
                    }
                    // Reached only when nothing above threw. An empty string is stored if no
                    // instance qualified.
                    cachedSerial = empty;
                }
                catch
                {
                }

                // Because this runs after the catch, failures are never retried. cachedSerial
                // keeps whatever it held before the attempt.
                resourceCache09Loaded = true;
            }

            return cachedSerial;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetCachedMachineId()
        {
            if (!machineIdCached)
            {
                try
                {
                    // The value is head, separator (resource 990), then tail. string.Concat treats
                    // a null part as empty, so a null head or tail still gives a string that
                    // starts or ends with the separator.
                    cachedMachineId = string.Concat(ReadMachineIdHead(),
                        StringResources.Base64Codec.GetString(990),
                        ReadMachineIdTail());
                }
                catch
                {
                }

                // The flag is set even after an exception, so cachedMachineId then stays at its
                // prior value for the rest of the process.
                machineIdCached = true;
            }

            return cachedMachineId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string BuildCompositeKey()
        {
            if (!compositeKeyCached)
            {
                try
                {
                    // The key has three parts joined by two separators. With parts F, T and K and
                    // separator S, the result is "FSTSK". This shares its tail (ReadMachineIdTail)
                    // with GetCachedMachineId but starts with the fallback id instead.
                    string[] array = new string[5];
                    array[0] = ResolveFallbackId();
                    array[1] = StringResources.Base64Codec.GetString(990);
                    array[2] = ReadMachineIdTail();
                    array[3] = StringResources.Base64Codec.GetString(990);
                    array[4] = ReadCompositeKeyTail();
                    cachedCompositeKey = string.Concat(array);
                }
                catch
                {
                }

                // As in the other cached getters, a failed build is not retried.
                compositeKeyCached = true;
            }

            return cachedCompositeKey;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ResolveFallbackId()
        {
            // This getter has no try block. If ReadFallbackSource throws, the exception reaches
            // the caller, the flag stays false, and the next call tries again. Inside
            // BuildCompositeKey such an exception is caught by its own catch.
            if (!fallbackIdCached)
            {
                cachedFallbackId = ReadFallbackSource();
                fallbackIdCached = true;
            }

            return cachedFallbackId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetFirstWmiValue()
        {
            string text;
            ManagementClass managementClass;
            ManagementObjectCollection instances;
            string result;
            try
            {
                // text stays empty until some instance yields a non-empty string for the
                // resource-1614 property.
                text = string.Empty;
                managementClass = new ManagementClass(
                    StringResources.Base64Codec.GetString(860));
                instances = managementClass.GetInstances();
                ManagementObjectCollection.ManagementObjectEnumerator managementObjectEnumerator =
                    instances.GetEnumerator();
                try
                {
                    while (managementObjectEnumerator.MoveNext())
                    {
                        ManagementObject managementObject = (ManagementObject)
                            managementObjectEnumerator.Current;
                        try
                        {
                            // Both the property and its value must be non-null. The text check
                            // keeps an earlier find from being overwritten.
                            if (managementObject.Properties[StringResources.Base64Codec.GetString(1614)] != null &&
                                managementObject.Properties[StringResources.Base64Codec.GetString(1614)].Value != null &&
                                text == string.Empty)
                            {
                                text = managementObject.Properties[StringResources.Base64Codec.GetString(1614)]
                                    .Value.ToString();
                                // A non-empty value ends the search at once. A value whose string
                                // form is empty is discarded, and the loop moves on to the next
                                // instance.
                                if (text.Length != 0)
                                {
                                    break;
                                }

                                text = string.Empty;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                finally
                {
                    if (managementObjectEnumerator != null)
                    {
                        ((IDisposable)managementObjectEnumerator).Dispose();
                    }
                }

                result = text;
            }
            catch
            {
                // Any failure to create the class, list instances or enumerate gives an empty
                // string instead of an exception.
                result = "";
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetCachedBoardId()
        {
            if (!boardIdCached)
            {
                // QueryBoardId catches every exception and returns an empty string, so a failed
                // query is cached here for good as an empty value.
                cachedBoardId = QueryBoardId();
                boardIdCached = true;
            }

            return cachedBoardId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string QueryBoardId()
        {
            string text;
            ManagementClass managementClass;
            ManagementObjectCollection instances;
            string result;
            try
            {
                text = string.Empty;
                // This queries the same class (resource 860) as GetFirstWmiValue, but reads the
                // resource-776 property.
                managementClass = new ManagementClass(
                    StringResources.Base64Codec.GetString(860));
                instances = managementClass.GetInstances();
                ManagementObjectCollection.ManagementObjectEnumerator managementObjectEnumerator =
                    instances.GetEnumerator();
                try
                {
                    while (managementObjectEnumerator.MoveNext())
                    {
                        ManagementObject managementObject = (ManagementObject)
                            managementObjectEnumerator.Current;
                        try
                        {
                            // Checking text first skips the property lookups for the rest of this
                            // instance once a value is held.
                            if (text == string.Empty &&
                                managementObject.Properties[StringResources.Base64Codec.GetString(776)] != null &&
                                managementObject.Properties[StringResources.Base64Codec.GetString(776)].Value != null)
                            {
                                text = managementObject.Properties[StringResources.Base64Codec.GetString(776)]
                                    .Value.ToString();
                                if (text.Length != 0)
                                {
                                    break;
                                }

                                text = string.Empty;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                finally
                {
                    if (managementObjectEnumerator != null)
                    {
                        ((IDisposable)managementObjectEnumerator).Dispose();
                    }
                }

                result = text;
            }
            catch
            {
                result = "";
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetCachedSystemUuid()
        {
            if (!resourceCache14Loaded)
            {
                // ReadSystemUuidSource is called with no try block. If it throws, the flag stays
                // unset and a later call retries.
                cachedSystemUuid = ReadSystemUuidSource();
                resourceCache14Loaded = true;
            }

            return cachedSystemUuid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string QueryBiosSerial()
        {
            string text;
            ManagementClass managementClass;
            ManagementObjectCollection instances;
            string result;
            try
            {
                text = string.Empty;
                // This uses the same class as the two queries above and reads the resource-1308
                // property. It also returns the first non-empty value, or an empty string.
                managementClass = new ManagementClass(
                    StringResources.Base64Codec.GetString(860));
                instances = managementClass.GetInstances();
                ManagementObjectCollection.ManagementObjectEnumerator managementObjectEnumerator =
                    instances.GetEnumerator();
                try
                {
                    while (managementObjectEnumerator.MoveNext())
                    {
                        ManagementObject managementObject = (ManagementObject)
                            managementObjectEnumerator.Current;
                        try
                        {
                            if (text == string.Empty &&
                                managementObject.Properties[StringResources.Base64Codec.GetString(1308)] != null &&
                                managementObject.Properties[StringResources.Base64Codec.GetString(1308)].Value != null)
                            {
                                text = managementObject.Properties[StringResources.Base64Codec.GetString(1308)]
                                    .Value.ToString();
                                if (text.Length != 0)
                                {
                                    break;
                                }

                                text = string.Empty;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                finally
                {
                    if (managementObjectEnumerator != null)
                    {
                        ((IDisposable)managementObjectEnumerator).Dispose();
                    }
                }

                result = text;
            }
            catch
            {
                // As in the other queries, an outer failure yields an empty string, so callers
                // cannot tell a failure from an absent value.
                result = "";
            }

            return result;
        }
    }
}
