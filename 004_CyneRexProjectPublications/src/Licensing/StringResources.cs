using System.Collections.Generic;
using System.Security.Cryptography;

// Строки библиотеки по номеру (номер — смещение строки в исходной таблице строк)
internal static class StringResources
{
    internal static class Base64Codec
    {
        private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
        {
            { 28, "Name" }, { 320, " " },
            { 740, "Win32_BIOS" }, { 764, "BIOS" }, { 776, "SerialNumber" }, { 804, "Version" }, { 822, "SMBIOSBIOSVersion" },
            { 860, "Win32_BaseBoard" }, { 894, "Board" }, { 908, "Win32_Processor" }, { 942, "Processor" }, { 964, "ProcessorId" },
            { 990, "-" }, { 996, "X2" }, { 1004, "0000-" },
            { 1018, "Win32_DiskDrive" }, { 1052, "PNPDeviceID" }, { 1078, "USBSTOR" }, { 1096, "MediaType" }, { 1118, "removable" },
            { 1140, "InterfaceType" }, { 1170, "USB" }, { 1180, "1394" },
            { 1308, "Manufacturer" }, { 1492, "Win32_BIOS" }, { 1562, "PrimaryBIOS" }, { 1584, "SerialNumber" }, { 1608, " " }, { 1614, "Product" },
            { 1632, "D3" }, { 1640, "D4" }, { 1648, "D2" },
            { 1790, "Modulus" }, { 1808, "Exponent" }, { 1828, "P" }, { 1834, "Q" }, { 1840, "DP" }, { 1848, "DQ" }, { 1856, "InverseQ" }, { 1876, "D" },
            { 1882, "input buffer length is not the key size" }, { 1954, "missing key" }, { 1980, "input is larger than modulus" },
            { 2026, "missing private key" }, { 2068, "RSA-PKCS1-KeyEx" }, { 2102, "http://www.w3.org/2000/09/xmldsig#rsa-sha1" },
            { 2350, "no inverse!" }, { 2376, @"\\.\PhysicalDrive" }, { 2414, "/dev/sda" }, { 2442, "0000000" }, { 2460, "|" },
            { 2736, "{0} - Line: {1}, Position: {2}." }, { 2848, "LineNumber" }, { 2872, "LinePosition" },
            { 2900, "Must supply at least one delimiter" }, { 2972, "Expected assignment operator ({0})" },
            { 3044, "Found quotation in no-quote" }, { 3100, "Expected section end (])" }, { 3152, "#comment" },
            { 3172, "Section name already exists" }, { 3226, "Indentation must be positive" }, { 3284, "\r\n" },
            { 3292, "[" }, { 3298, "]" }, { 3304, "The WriteSection method must be called first" }, { 3366, "The writer is closed" },
            { 3410, "\n" }, { 3416, "Index is out of range" }, { 5762, "" },
            { 8842, "Key" }, { 9006, "&" }, { 9012, "&amp;" }, { 9028, "&pipe;" }, { 9056, "Metadata" },
            { 9860, "CanExport" }, { 9898, "CanEdit" }, { 9936, "CanPrint" }, { 9978, "CanShare" }, { 10016, "RequiresActivation" },
            { 10058, "ExpiryDate" }, { 10546, "Columns" }, { 10594, "MaxDevices" }, { 10856, "IsTrial" }, { 10918, "IsValid" },
            { 10990, "IsCompressed" }, { 11070, "AllowOffline" }, { 11120, "IsModified" }, { 11174, "LicenseMode" }, { 11224, "Priority" },
            { 11974, "Edition" }, { 12018, "License" }, { 12054, "EncryptedBlob" }, { 12102, "ExportFormat" },
            { 14042, "panel1" }, { 14058, "label2" }, { 14074, "Message" }, { 14240, "Microsoft Sans Serif" }, { 14284, "label1" },
            { 14300, "Caption" }, { 14346, "button1" }, { 14364, "OK" }, { 14372, "MessageBoxForm" },
        };

        public static string GetString(int id) => strings[id];
        public static string fAX2xRlfe(int id) => strings[id];
        public static string Decode(int id) => strings[id];
        public static string Encode(byte[] data) => System.Convert.ToBase64String(data);

        // Хэш для ключей и подписей (MD5)
        public static byte[] ComputeDigest(byte[] data) => MD5.Create().ComputeHash(data);
        public static byte[] cQji5b6af(byte[] data) => ComputeDigest(data);

        public static SymmetricAlgorithm CreateAlgorithm() => Rijndael.Create();
    }
}

internal static class ResourceStrings
{
    internal static class ResourceLookup
    {
        public static string GetString(int id) => StringResources.Base64Codec.GetString(id);
        public static string fAX2xRlfe(int id) => StringResources.Base64Codec.GetString(id);
    }
}

// Типы по их токенам метаданных, как их записал обфускатор; код спрашивает только AdapterInfo
internal static class MetadataHandles
{
    internal static class MetadataResolver
    {
        public static System.RuntimeTypeHandle GetTypeHandle(int token)
        {
            if (token != 33554499)
                throw new System.ArgumentOutOfRangeException(nameof(token));
            return typeof(Licensing.CollectionTypes.AdapterInfo).TypeHandle;
        }
    }
}
