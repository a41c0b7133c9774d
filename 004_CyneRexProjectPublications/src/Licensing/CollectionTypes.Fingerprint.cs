/*
 * Builds machine-identifying strings from WMI queries on the baseboard, processor and BIOS, for
 * use elsewhere in the class. Each reader runs its query at most once, sets a paired loaded flag
 * and caches the result in a static field, so later calls return the cached string even when the
 * first attempt failed. ReadMachineName layers a second cache over ReadSerialNumber2. Failures are
 * swallowed, and readers that find nothing usable return an empty string instead of throwing.
 */
using System;
using System.Collections;
using System.Management;


namespace Licensing
{
    internal sealed partial class CollectionTypes
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ReadSerialNumber2()
        {
            // The flag is set before the query runs. A failed or empty lookup is therefore never
            // retried, and later calls return resourceCache03 as it stands.
            if (resourceCache03Loaded) return resourceCache03;
            resourceCache03Loaded = true;
            try
            {
                var skipped = new ArrayList();
                var searcher = new ManagementObjectSearcher("SELECT Manufacturer,Product,SerialNumber FROM Win32_BaseBoard");
                // First pass: returns the trimmed serial of the first board that has both a serial
                // and a product, matches neither of the two fixed product strings, and is not made
                // by Intel Corporation.
                foreach (ManagementObject board in searcher.Get())
                {
                    if (board["SerialNumber"] == null || board["Product"] == null) continue;
                    if (board["Product"].ToString() == "AAAAAAAAAAAAAAAAAAAAAAAAA" || board["Product"].ToString() == "AAAAAAAAAAAAAAAAAAAAA") continue;
                    if (board["Manufacturer"] != null && board["Manufacturer"].ToString() == "Intel Corporation") continue;
                    var serial = board["SerialNumber"];
                    // A serial that is blank after trimming, or that starts with character code
                    // 31, is set aside in skipped instead of being returned.
                    if (serial == null || serial.ToString().Trim() == string.Empty || serial.ToString()[0] == Convert.ToChar(31))
                    {
                        skipped.Add(board["SerialNumber"].ToString());
                        continue;
                    }
                    resourceCache03 = serial.ToString().Trim();
                    return resourceCache03;
                }
                // Second pass over a fresh query. Each set-aside value is compared with each
                // board's Manufacturer, not its SerialNumber.
                searcher = new ManagementObjectSearcher("SELECT Manufacturer,Product,SerialNumber FROM Win32_BaseBoard");
                var boards = searcher.Get();
                foreach (string key in skipped)
                {
                    foreach (ManagementObject board in boards)
                    {
                        if (board["Manufacturer"] == null) continue;
                        var manufacturer = board["Manufacturer"].ToString();
                        if (manufacturer != key) continue;
                        if (board["SerialNumber"] == null) continue;
                        var serial = board["SerialNumber"];
                        // An empty or code-31 serial ends the scan for the current set-aside
                        // value, and the next one is tried.
                        if (serial.ToString() == string.Empty)
                            break;
                        if (serial.ToString()[0] == Convert.ToChar(31))
                            break;
                        // Unlike the first pass, this path also strips inner spaces, so " AB 12 "
                        // becomes "AB12".
                        resourceCache03 = serial.ToString().Trim().Replace(" ", "");
                        return resourceCache03;
                    }
                }
            }
            catch
            {
                resourceCache03 = "";
            }
            // Reached when nothing qualified or an exception occurred; resourceCache03 is not
            // assigned when nothing qualified.
            return "";
        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ReadMachineName()
        {
            // Caches the ReadSerialNumber2 result a second time, so an empty serial stays empty
            // here. The fallback "0" is used only if that call throws.
            if (!machineNameLoaded)
            {
                machineNameLoaded = true;
                try
                {
                    machineNameCache = ReadSerialNumber2();
                }
                catch
                {
                    machineNameCache = "0";
                }
            }
            return machineNameCache;
        }





        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ReadDeviceId()
        {
            // As in ReadSerialNumber2, the loaded flag is set before querying, so one attempt
            // decides all later results.
            if (deviceIdLoaded) return deviceIdCache;
            deviceIdLoaded = true;
            try
            {
                var serials = new ArrayList();
                var searcher = new ManagementObjectSearcher("SELECT Manufacturer,Product,SerialNumber FROM Win32_BaseBoard");
                // Collects the raw serial of each board that has a serial and a product and
                // matches neither fixed product string. Unlike ReadSerialNumber2, there is no
                // manufacturer filter here.
                foreach (ManagementObject board in searcher.Get())
                {
                    if (board["SerialNumber"] == null || board["Product"] == null)
                        continue;
                    if (board["Product"].ToString() == "AAAAAAAAAAAAAAAAAAAAAAAAA" || board["Product"].ToString() == "AAAAAAAAAAAAAAAAAAAAA")
                        continue;
                    serials.Add(board["SerialNumber"].ToString());
                }
                var boards = new ManagementObjectSearcher("SELECT Manufacturer,Product,SerialNumber FROM Win32_BaseBoard").Get();
                // For each collected serial, finds a board with the same serial in a fresh query.
                // It returns the first one that is non-empty and does not start with character
                // code 31, trimmed but keeping inner spaces.
                foreach (string serial in serials)
                {
                    foreach (ManagementObject board in boards)
                    {
                        if (board["SerialNumber"] == null)
                            continue;
                        if (board["SerialNumber"].ToString() != serial || board["SerialNumber"] == null)
                            continue;
                        var value = board["SerialNumber"];
                        // An unusable value ends the inner scan, and the next collected serial is
                        // tried.
                        if (value.ToString() == string.Empty)
                            break;
                        if (value.ToString()[0] == Convert.ToChar(31))
                            break;
                        deviceIdCache = value.ToString().Trim();
                        return deviceIdCache;
                    }
                }
            }
            catch
            {
                deviceIdCache = "";
            }
            return "";
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ReadFirstInstanceValue()
        {
            if (!firstValueLoaded)
            {
                try
                {
                    var value = string.Empty;
                    var managementClass = new ManagementClass("SELECT * FROM Win32_Processor");
                    var instances = managementClass.GetInstances();
                    // Takes the ProcessorId of the first instance whose value is non-empty. An
                    // instance that throws, for example because its value is null, is skipped by
                    // the inner catch.
                    foreach (ManagementObject instance in instances)
                    {
                        // Once a value is found, the remaining instances are passed over without
                        // being read.
                        if (value != string.Empty) continue;
                        try
                        {
                            value = instance.Properties["ProcessorId"].Value.ToString();
                            if (value.Length != 0) break;
                            value = string.Empty;
                        }
                        catch { }
                    }
                    // If the outer try throws, firstValueCache is not assigned here, yet the flag
                    // below is still set.
                    firstValueCache = value;
                }
                catch
                {
                }
                firstValueLoaded = true;
            }
            if (firstValueCache == string.Empty) firstValueCache = "";
            return firstValueCache;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ReadAdapterValue()
        {
            if (!adapterValueLoaded)
            {
                // value is declared outside the try, so a failed query still caches an empty
                // string rather than leaving the cache unset.
                string value = string.Empty;
                try
                {
                    if (value == string.Empty)
                    {
                        ManagementClass managementClass = new ManagementClass("Win32_BaseBoard");
                        ManagementObjectCollection instances = managementClass.GetInstances();
                        // Returns the first non-empty baseboard SerialNumber. Instances whose
                        // serial is missing or throws are skipped.
                        foreach (ManagementObject instance in instances)
                        {
                            if (value == string.Empty)
                            {
                                try
                                {
                                    string serial = instance.Properties["SerialNumber"].Value.ToString();
                                    value = serial;
                                    if (value.Length != 0)
                                        break;
                                    else
                                        value = string.Empty;
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
                adapterValueCache = value;
                adapterValueLoaded = true;
            }
            if (adapterValueCache == string.Empty)
                adapterValueCache = "";
            return adapterValueCache;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ReadBiosValue()
        {
            if (!biosValueLoaded)
            {
                try
                {
                    string value = string.Empty;
                    var managementClass = new ManagementClass("Win32_BIOS");
                    var instances = managementClass.GetInstances();
                    // Uses only instances flagged PrimaryBIOS. The loop stops at the first one
                    // that leaves a non-empty value.
                    foreach (ManagementObject bios in instances)
                    {
                        if (value != string.Empty) break;
                        try
                        {
                            if (bios["PrimaryBIOS"] != null)
                            {
                                if ((bool)bios["PrimaryBIOS"] && bios["SerialNumber"] != null)
                                {
                                    value = bios["SerialNumber"].ToString();
                                    // Every occurrence of "None" is removed, so a serial of
                                    // exactly "None" becomes empty and the search moves on to
                                    // later instances.
                                    value = value.Replace("None", "");
                                }
                            }
                        }
                        catch { }
                    }
                    // The cache takes the last value assigned, which may be empty if every
                    // candidate was filtered out.
                    biosValueCache = value;
                }
                catch
                {
                }
                biosValueLoaded = true;
            }
            if (biosValueCache == string.Empty) biosValueCache = "";
            return biosValueCache;
        }
    }
}
