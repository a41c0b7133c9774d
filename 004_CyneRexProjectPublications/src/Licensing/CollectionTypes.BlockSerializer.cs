/*
 * Loads licence settings from a configuration section of a ReportDocument into this
 * BlockSerializer's properties. SaveLicense turns a raw byte array into such a document through
 * TransformStream and then calls ReadLicense, so both paths end in the same assignments.
 * ReadLicense looks up each setting by a key from GetString or StringResources.Base64Codec.Decode
 * and parses it inside its own try block. A missing or malformed entry therefore falls back to
 * that property's default without stopping the rest. The section lookup, the AssignKey call and
 * the Base64 read of EncryptedBlob sit outside any try, so failures there reach the caller.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Licensing
{
    internal sealed partial class CollectionTypes
    {
        internal sealed partial class BlockSerializer
        {
            /// <summary>
            /// Reads the configuration section picked from the document's current section and fills
            /// each property in turn. A missing key gives the property its default in the else
            /// branch. An unparseable value gives the same default through the catch, so "abc" for
            /// an integer setting ends like no entry at all.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ReadLicense(ReportDocument e)
            {
                ConfigSection o = (ConfigSection)GetSection(e.CurrentSection(), GetString(12018));

                // An empty value leaves nNAGD9IjfU unchanged, while a value bool.Parse rejects
                // sets it to false.
                try
                {
                    if (o.GetValue((string)GetString(10016)) != null)
                    {
                        if (o.GetValue((string)GetString(10016)).Length > 0)
                        {
                            nNAGD9IjfU = bool.Parse(o.GetValue((string)GetString(10016)));
                        }
                    }
                }
                catch
                {
                    nNAGD9IjfU = false;
                }

                // The value is read as yyyyMMdd by position. A value of 12345678 gives year 1234,
                // month 56 and day 78, which DateTime rejects, and the empty catch leaves
                // ExpiryDate as it was. A value shorter than eight characters also fails in
                // Substring and changes nothing.
                try
                {
                    if (o.GetValue((string)GetString(10058)) != null)
                    {
                        string year = o.GetValue(StringResources.Base64Codec.Decode(10058)).Substring(0, 4);
                        string month = o.GetValue((string)GetString(10058)).Substring(4, 2);
                        string day = o.GetValue(StringResources.Base64Codec.Decode(10058)).Substring(6, 2);
                        ExpiryDate = new DateTime(int.Parse(year), int.Parse(month), Convert.ToInt32(day));
                    }
                }
                catch
                {
                }

                // This call has no try around it, so an exception from AssignKey aborts every
                // setting read after it.
                AssignKey(Key2, o.GetValue((string)GetString(8842)));

                try
                {
                    if (o.GetValue(StringResources.Base64Codec.Decode(11070)) != null)
                    {
                        AllowOffline = bool.Parse(o.GetValue((string)GetString(11070)));
                    }
                    else
                    {
                        AllowOffline = false;
                    }
                }
                catch
                {
                    AllowOffline = false;
                }

                try
                {
                    if (o.GetValue((string)GetString(9860)) != null)
                    {
                        CanExport = bool.Parse(o.GetValue((string)GetString(9860)));
                    }
                    else
                    {
                        CanExport = false;
                    }
                }
                catch
                {
                    CanExport = false;
                }

                // CanEdit, CanPrint and CanShare default to true when absent or malformed, unlike
                // AllowOffline and CanExport, which default to false.
                try
                {
                    if (o.GetValue((string)GetString(9898)) != null)
                    {
                        CanEdit = bool.Parse(o.GetValue((string)GetString(9898)));
                    }
                    else
                    {
                        CanEdit = true;
                    }
                }
                catch
                {
                    CanEdit = true;
                }

                try
                {
                    if (o.GetValue((string)GetString(9936)) != null)
                    {
                        CanPrint = bool.Parse(o.GetValue(StringResources.Base64Codec.Decode(9936)));
                    }
                    else
                    {
                        CanPrint = true;
                    }
                }
                catch
                {
                    CanPrint = true;
                }

                try
                {
                    if (o.GetValue((string)GetString(9978)) != null)
                    {
                        CanShare = bool.Parse(o.GetValue((string)GetString(9978)));
                    }
                    else
                    {
                        CanShare = true;
                    }
                }
                catch
                {
                    CanShare = true;
                }

                try
                {
                    if (o.GetValue((string)GetString(11120)) != null)
                    {
                        IsModified = bool.Parse(o.GetValue(StringResources.Base64Codec.Decode(11120)));
                    }
                    else
                    {
                        IsModified = false;
                    }
                }
                catch
                {
                    IsModified = false;
                }

                // Enum.Parse takes a member name of LicenseMode, or a number, and falls back to
                // Trial_Days on failure.
                try
                {
                    if (o.GetValue(StringResources.Base64Codec.Decode(11174)) != null)
                    {
                        Justification = (LicenseType.LicenseMode)Enum.Parse(typeof(LicenseType.LicenseMode), o.GetValue((string)GetString(11174)));
                    }
                    else
                    {
                        Justification = LicenseType.LicenseMode.Trial_Days;
                    }
                }
                catch
                {
                    Justification = LicenseType.LicenseMode.Trial_Days;
                }

                try
                {
                    if (o.GetValue((string)GetString(11224)) != null)
                    {
                        Priority = int.Parse(o.GetValue((string)GetString(11224)));
                    }
                    else
                    {
                        Priority = 1;
                    }
                }
                catch
                {
                    Priority = 1;
                }

                try
                {
                    if (o.GetValue(StringResources.Base64Codec.Decode(10856)) != null)
                    {
                        IsTrial = bool.Parse(o.GetValue((string)GetString(10856)));
                    }
                    else
                    {
                        IsTrial = false;
                    }
                }
                catch
                {
                    IsTrial = false;
                }

                try
                {
                    if (o.GetValue((string)GetString(10918)) != null)
                    {
                        IsValid = bool.Parse(o.GetValue(StringResources.Base64Codec.Decode(10918)));
                    }
                    else
                    {
                        IsValid = true;
                    }
                }
                catch
                {
                    IsValid = true;
                }

                // This branch has to follow the IsValid parse because it depends on the value just
                // set. The else path is unguarded: a null or non-Base64 value throws from
                // Convert.FromBase64String and skips every later setting.
                if (IsValid)
                {
                    EncryptedBlob = new ByteSource().GetBytes();
                }
                else
                {
                    EncryptedBlob = Convert.FromBase64String(o.GetValue((string)GetString(12054)));
                }

                try
                {
                    if (o.GetValue((string)GetString(10990)) != null)
                    {
                        IsCompressed = bool.Parse(o.GetValue((string)GetString(10990)));
                    }
                    else
                    {
                        IsCompressed = false;
                    }
                }
                catch
                {
                    IsCompressed = false;
                }

                // Columns defaults to 1 and MaxDevices to 5 when missing or non-numeric.
                try
                {
                    if (o.GetValue((string)GetString(10546)) != null)
                    {
                        Columns = int.Parse(o.GetValue((string)GetString(10546)));
                    }
                    else
                    {
                        Columns = 1;
                    }
                }
                catch
                {
                    Columns = 1;
                }

                try
                {
                    if (o.GetValue((string)GetString(10594)) != null)
                    {
                        MaxDevices = int.Parse(o.GetValue((string)GetString(10594)));
                    }
                    else
                    {
                        MaxDevices = 5;
                    }
                }
                catch
                {
                    MaxDevices = 5;
                }

                // Edition takes whatever GetValue returns, null included, and becomes "" only if
                // the call throws.
                try
                {
                    Edition = o.GetValue((string)GetString(11974));
                }
                catch
                {
                    Edition = "";
                }

                // ExportFormat is cleared first so that any failure below leaves it null rather
                // than stale.
                try
                {
                    ExportFormat = null;
                    if (o.GetValue((string)GetString(12102)) != null)
                    {
                        string encoded = o.GetValue(StringResources.Base64Codec.Decode(12102));
                        // The value packs each byte as three decimal digits. "072101" yields bytes
                        // 72 and 101. Integer division drops a trailing partial group, so a
                        // seven-character value still gives two bytes. A group such as "256"
                        // overflows Convert.ToByte, and ExportFormat stays null.
                        byte[] bytes = new byte[encoded.Length / 3];
                        for (int index = 0; index < bytes.Length; index++)
                        {
                            string part = encoded.Substring(index * 3, 3);
                            bytes[index] = Convert.ToByte(part);
                        }
                        MemoryStream stream = new MemoryStream();
                        stream.Write(bytes, 0, bytes.Length);
                        // The stream is rewound so ReportDocument reads from the first written
                        // byte.
                        stream.Position = 0L;
                        ExportFormat = new ReportDocument(stream);
                    }
                }
                catch
                {
                }

                try
                {
                    // Metadata is emptied before parsing, so a null value makes Split throw and
                    // leaves it empty. A failure partway through the loop keeps the pairs already
                    // added.
                    Metadata.Clear();
                    string values = o.GetValue((string)GetString(9056));
                    string[] pairs = values.Split(new char[] { '|' });
                    // Items alternate key and value. "a|b|c" splits into three items, and 3 / 2
                    // gives one pair, (a, b), with the unpaired "c" ignored. Both key and value go
                    // through the same two ReplaceText substitutions before being added.
                    for (int pair = 0; pair < pairs.Length / 2; pair++)
                    {
                        Metadata.Add(
                            ReplaceText(ReplaceText(pairs[pair * 2], GetString(9012), StringResources.Base64Codec.Decode(9006)), GetString(9028), GetString(2460)),
                            ReplaceText(ReplaceText(pairs[pair * 2 + 1], StringResources.Base64Codec.Decode(9012), GetString(9006)), GetString(9028), GetString(2460)));
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Copies the bytes into a stream and passes it to TransformStream with a new
            /// CollectionTypes and the flag true. The byte array returned is wrapped in a
            /// ReportDocument, and ReadLicense fills the properties from it. Nothing is written out
            /// here, and exceptions from the transform or from ReadLicense's unguarded steps
            /// propagate.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SaveLicense(byte[] data)
            {
                MemoryStream source = new MemoryStream();
                source.Write(data, 0, data.Length);
                CollectionTypes collection = new CollectionTypes();
                byte[] buffer = (byte[])TransformStream(collection, source, true);
                // The target stream is sized to the transformed buffer and rewound after writing
                // so the ReportDocument constructor reads it from the start.
                MemoryStream target = new MemoryStream(buffer.Length);
                target.Position = 0L;
                target.Write(buffer, 0, buffer.Length);
                target.Position = 0L;
                ReportDocument document = new ReportDocument(target);
                // The document is constructed before CloseStream runs on its source stream, and
                // ReadLicense then receives that document.
                CloseStream(target);
                ReadLicense(document);
            }
        }
    }
}
