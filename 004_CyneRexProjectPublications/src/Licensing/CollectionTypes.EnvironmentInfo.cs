/*
 * Holds three nested helpers of CollectionTypes. ModularExponentiator's ModPow runs the extended
 * Euclidean algorithm on big numbers to find the inverse of value modulo modulus. EnvironmentInfo
 * asks the Windows IP helper call GetAdaptersInfo for network adapter records and turns each
 * hardware address into a string of formatted bytes. DeviceControl declares kernel32 entry points
 * for opening a device, sending it control codes and closing its handle. Many small static members
 * wrap a single cast, operator or Marshal call, and the address readers and ModPow do their work
 * through these wrappers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Licensing
{
    internal sealed partial class CollectionTypes
    {
        private sealed partial class ModularExponentiator
        {
            /// <summary>
            /// Casts the argument to BigNumber and clears it, so any other object type fails the
            /// cast with InvalidCastException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ReleaseValue(object value)
            {
                ((BigNumber)value).Clear();
            }

            /// <summary>
            /// For a multi-word modulus this walks the remainder chain of modulus and value while
            /// carrying the last two coefficients of value. It throws ArithmeticException when the
            /// last nonzero remainder is not 1, because then value and modulus share a factor and
            /// no inverse exists.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static BigNumber ModPow(BigNumber value, BigNumber modulus)
            {
                // A one-word modulus is handed to ModPowSingleWord with its lowest word, and the
                // uint it returns is turned back into a BigNumber.
                if (modulus.Length == 1u)
                {
                    return (BigNumber)BoxUInt(ModPowSingleWord(value, modulus.Data[0]));
                }
                // The coefficients start at 0 and 1. The quotient and remainder arrays keep only
                // the last two results of the division chain, with index 1 the newest.
                BigNumber[] coefficients = new BigNumber[2];
                coefficients[0] = (BigNumber)0;
                coefficients[1] = (BigNumber)BoxInt(1);
                BigNumber[] quotients = new BigNumber[2];
                BigNumber[] remainders = new BigNumber[2];
                remainders[0] = (BigNumber)BoxInt(0);
                remainders[1] = (BigNumber)BoxInt(0);
                int step = 0;
                BigNumber dividend = modulus;
                BigNumber divisor = value;
                ModulusContext context = new ModulusContext(modulus);
                while (NotEqualsUInt(divisor, 0u))
                {
                    // Each coefficient update needs the quotient from two rounds back, and
                    // quotients[0] only holds one from the third round on, so the first two rounds
                    // skip the update.
                    if (step > 1)
                    {
                        // The new coefficient is the older one minus the newer one times that
                        // quotient, and the difference is taken through the context built on
                        // modulus.
                        BigNumber next = context.Subtract(coefficients[0], coefficients[1] * quotients[0]);
                        coefficients[0] = coefficients[1];
                        coefficients[1] = next;
                    }
                    // DivideWithRemainder yields the quotient at index 0 and the remainder at
                    // index 1. Both windows slide one place, and the pair moves down a step for
                    // the next division.
                    BigNumber[] division = (BigNumber[])DivideWithRemainder(dividend, divisor);
                    quotients[0] = quotients[1];
                    quotients[1] = division[0];
                    remainders[0] = remainders[1];
                    remainders[1] = division[1];
                    dividend = divisor;
                    divisor = division[1];
                    step++;
                }
                // When the loop stops, remainders[1] is zero, so remainders[0] is the last nonzero
                // remainder, the gcd. A value of 0 skips the loop and leaves 0 here, so it throws.
                if (NotEqualsUInt(remainders[0], 1u))
                {
                    throw new ArithmeticException(ResourceStrings.ResourceLookup.GetString(2350));
                }
                // This applies the coefficient step once more for the final round. For value 3 and
                // modulus 7, the chain is 7 = 2·3 + 1, then 3 = 3·1 + 0. That gives 0 − 1·2 = −2,
                // which is 5 modulo 7, and 3·5 = 15 ≡ 1 (mod 7).
                return context.Subtract(coefficients[0], (BigNumber)MultiplyValues(coefficients[1], quotients[0]));
            }

            /// <summary>
            /// The startup preload runs before the instance setup.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ModularExponentiator()
            {
                EnsureRuntimeInitialized();
                InitializeInstance(this);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            static ModularExponentiator()
            {
                InitializeStaticHooks();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool ConditionTrue()
            {
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool ConditionFalse()
            {
                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object BoxUInt(uint value)
            {
                return (BigNumber)value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object BoxInt(int value)
            {
                return (BigNumber)value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ShiftLeft(object value, int shift)
            {
                return (BigNumber)value << shift;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool EqualsUInt(object value, uint other)
            {
                return (BigNumber)value == other;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static uint RemainderUInt(object value, uint divisor)
            {
                return (BigNumber)value % divisor;
            }

            /// <summary>
            /// The result comes back as an object; ModPow casts it to BigNumber[] and reads the
            /// quotient from slot 0 and the remainder from slot 1.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object DivideWithRemainder(object dividend, object divisor)
            {
                return Divide((BigNumber)dividend, (BigNumber)divisor);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool NotEqualsUInt(object value, uint other)
            {
                return (BigNumber)value != other;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object MultiplyValues(object left, object right)
            {
                return (BigNumber)left * (BigNumber)right;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void EnsureRuntimeInitialized()
            {
                Bootstrap.StartupTrigger.Preload();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeStaticHooks()
            {
                AppBootstrap.Bootstrapper.Initialize();
            }
        }

        internal partial class EnvironmentInfo
        {
            /// <summary>
            /// Returns the hardware address of the first adapter that GetAdaptersInfo reports, as
            /// its bytes formatted and joined with no separator. On any failure or exception it
            /// returns the empty string.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static string GetMacAddress()
            {
                string text = string.Empty;
                try
                {
                    // The buffer first holds one adapter record, sized from the marshaled layout
                    // of the struct type behind the token. GetAdaptersInfo writes the byte count
                    // it needs back into size.
                    long size = GetMarshalSize(ResolveType(GetTypeHandle(33554499)));
                    IntPtr buffer = AllocateBuffer(new IntPtr(size));
                    int result = GetAdaptersInfo(buffer, ref size);
                    // 111 is the Win32 buffer-overflow code: the buffer grows to the reported size
                    // and the call is retried once. A second failure falls into the branch that
                    // frees the buffer.
                    if (result == 111)
                    {
                        buffer = Marshal.ReAllocHGlobal(buffer, new IntPtr(size));
                        result = GetAdaptersInfo(buffer, ref size);
                    }
                    // Any other nonzero result frees the buffer and leaves text empty.
                    if (result != 0)
                    {
                        FreeBuffer(buffer);
                    }
                    else
                    {
                        IntPtr current = buffer;
                        // Only the first record is read. Each of its first AddressLength bytes is
                        // formatted with the resource string at index 996 and appended.
                        AdapterInfo adapterInfo = (AdapterInfo)PtrToAdapterInfo(current, ResolveType(MetadataHandles.MetadataResolver.GetTypeHandle(33554499)));
                        for (int i = 0; i < (long)adapterInfo.AddressLength; i++)
                        {
                            text = (string)ConcatStrings(text, adapterInfo.Address[i].ToString((string)GetByteFormat(996)));
                        }
                        FreeBuffer(buffer);
                    }
                }
                catch
                {
                }
                if (IsEqualString(text, string.Empty))
                {
                    text = "";
                }
                return text;
            }

            /// <summary>
            /// Returns one string per adapter, in the order of the native linked list, each built
            /// the same way as in GetMacAddress.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static string[] GetMacAddresses()
            {
                List<string> list = new List<string>();
                string text = string.Empty;
                try
                {
                    long size = GetMarshalSize(Type.GetTypeFromHandle(GetTypeHandle(33554499)));
                    IntPtr buffer = Marshal.AllocHGlobal(new IntPtr(size));
                    int result = GetAdaptersInfo(buffer, ref size);
                    if (result == 111)
                    {
                        buffer = Marshal.ReAllocHGlobal(buffer, new IntPtr(size));
                        result = GetAdaptersInfo(buffer, ref size);
                    }
                    if (result != 0)
                    {
                        FreeBuffer(buffer);
                    }
                    else
                    {
                        IntPtr current = buffer;
                        do
                        {
                            // Text is reset for each adapter so no entry carries the previous
                            // one's bytes. An adapter with AddressLength 0 adds an empty string.
                            text = string.Empty;
                            AdapterInfo adapterInfo = (AdapterInfo)PtrToAdapterInfo(current, ResolveType(MetadataHandles.MetadataResolver.GetTypeHandle(33554499)));
                            for (int i = 0; i < (long)adapterInfo.AddressLength; i++)
                            {
                                text += adapterInfo.Address[i].ToString((string)GetByteFormat(996));
                            }
                            list.Add(text);
                            // Next links records inside the same buffer, and a zero pointer ends
                            // the walk. The buffer is freed once, after the walk, since every
                            // record read lives in it.
                            current = adapterInfo.Next;
                        }
                        while (IsNotZeroPointer(current, IntPtr.Zero));
                        FreeBuffer(buffer);
                    }
                }
                catch
                {
                }
                // Exceptions are swallowed, so the array holds whatever adapters were added before
                // a failure, or nothing.
                return list.ToArray();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public EnvironmentInfo()
            {
                EnsureCoreInitialized();
                InitializeInstance(this);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            static EnvironmentInfo()
            {
                InitializeTypeData();
            }

            /// <summary>
            /// Fills the buffer with a chain of adapter records and returns 0 on success. On
            /// overflow it writes the required size into size.
            /// </summary>
            [DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
            public static extern int GetAdaptersInfo(IntPtr adapterInfo, ref long size);

            /// <summary>
            /// Maps a metadata token to a runtime type handle through MetadataResolver; ResolveType
            /// then turns that handle into a Type.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static RuntimeTypeHandle GetTypeHandle(int token)
            {
                return MetadataHandles.MetadataResolver.GetTypeHandle(token);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Type ResolveType(RuntimeTypeHandle handle)
            {
                return Type.GetTypeFromHandle(handle);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetMarshalSize(Type type)
            {
                return Marshal.SizeOf(type);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static IntPtr AllocateBuffer(IntPtr size)
            {
                return Marshal.AllocHGlobal(size);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object PtrToAdapterInfo(IntPtr pointer, Type type)
            {
                return Marshal.PtrToStructure(pointer, type);
            }

            /// <summary>
            /// Returns the resource string at the given index, boxed as object; the address readers
            /// use index 996 as the per-byte format.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetByteFormat(int index)
            {
                return ResourceStrings.ResourceLookup.GetString(index);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatStrings(object first, object second)
            {
                return (string)first + (string)second;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void FreeBuffer(IntPtr pointer)
            {
                Marshal.FreeHGlobal(pointer);
            }

            /// <summary>
            /// String equality in C# compares contents ordinally, not references.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsEqualString(object first, object second)
            {
                return (string)first == (string)second;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue()
            {
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AlwaysFalse()
            {
                return false;
            }

            /// <summary>
            /// Compares two pointers; the adapter walk passes IntPtr.Zero to test for the end of
            /// the list.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsNotZeroPointer(IntPtr pointer, IntPtr other)
            {
                return pointer != other;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void EnsureCoreInitialized()
            {
                Bootstrap.StartupTrigger.Preload();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeTypeData()
            {
                AppBootstrap.Bootstrapper.Initialize();
            }
        }

        internal partial class DeviceControl
        {
            /// <summary>
            /// A handle returned here must be released with CloseHandle.
            /// </summary>
            [DllImport("kernel32.dll", EntryPoint = "CreateFile")]
            private static extern IntPtr CreateFile(string fileName, uint desiredAccess, int shareMode, IntPtr securityAttributes, int creationDisposition, int flagsAndAttributes, IntPtr templateFile);

            [DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
            private static extern bool CloseHandle(IntPtr handle);

            /// <summary>
            /// SetLastError makes Marshal.GetLastWin32Error report the cause after a false return.
            /// bytesReturned receives the count of bytes written to outBuffer.
            /// </summary>
            [DllImport("kernel32.dll", EntryPoint = "DeviceIoControl", SetLastError = true)]
            internal static extern bool DeviceIoControl(IntPtr device, uint ioControlCode, IntPtr inBuffer, uint inBufferSize, [Out] IntPtr outBuffer, uint outBufferSize, ref uint bytesReturned, IntPtr overlapped);
        }
    }
}
