/*
 * Holds process-wide licensing state in static fields behind plain get and set methods, plus four
 * multicast handler slots that are updated without locks. The static constructor runs
 * StartMonitoring, then InitializeDependencies, then Reset, so the state fields hold their
 * starting values before any accessor runs. Key checks, the hardware id and the storing of license
 * bytes are passed to LicenseHelper rather than computed here. LoadLicenseFile reads a whole file
 * and sends it through WriteLicenseBytes into StoreLicenseData. The accessors do no validation or
 * locking, so callers on several threads see plain last-writer-wins values.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Licensing2
{
	internal partial class LicenseManager2
	{
		/// <summary>
		/// The constructor is private, so instances come only from code inside the class. It runs
		/// InitializeDependencies again for each instance and then hands the new object to
		/// Cs1dAJKPMIjuAZ2yfxD.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private LicenseManager2()
		{
			LicenseManager2.InitializeDependencies();
			Cs1dAJKPMIjuAZ2yfxD(this);
		}

		/// <summary>
		/// Reset comes after the two setup calls, so its resource lookup and clock read happen only
		/// once StartMonitoring and InitializeDependencies have returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static LicenseManager2()
		{
			LicenseManager2.StartMonitoring();
			LicenseManager2.InitializeDependencies();
			LicenseManager2.Reset();
		}

		/// <summary>
		/// Reset clears every flag to false and both counters to 0. It sets licenseMode and
		/// statusCode to 1, graceLevel to 0 and the kind to Trial_Days, and stamps lastCheck with
		/// the current local time. It gives settingsTable a new empty SortedList and licenseData a
		/// zero-length array, not null. The product key and the stored hardware id both get the
		/// same resource text. It leaves the four handler fields alone, so subscribers stay
		/// attached across a reset.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Reset()
		{
			LicenseManager2.activated = false;
			LicenseManager2.verified = false;
			LicenseManager2.blocked = false;
			LicenseManager2.revoked = false;
			LicenseManager2.offline = false;
			LicenseManager2.trialExpired = false;
			LicenseManager2.usageCount = 0;
			LicenseManager2.retryCount = 0;
			LicenseManager2.productKey = (string)LicenseManager2.GetLocalizedText(5762);
			LicenseManager2.hardwareId = (string)LicenseManager2.GetLocalizedText(5762);
			LicenseManager2.licenseMode = 1;
			LicenseManager2.graceLevel = 0;
			LicenseManager2.statusCode = 1;
			LicenseManager2.licenseKind = Licensing.LicenseType.LicenseMode.Trial_Days;
			LicenseManager2.lastCheck = LicenseManager2.GetCurrentTime();
			LicenseManager2.settingsTable = new SortedList();
			LicenseManager2.licenseData = new byte[0];
		}

		/// <summary>
		/// This is a lock-free add. The loop reads the list, builds a combined copy and publishes
		/// it with CompareExchange only if the field still holds the list it read. If another
		/// thread swapped the list in between, CompareExchange returns that newer list and the loop
		/// retries with it, so no concurrent add or remove is lost. Combining into a null list
		/// yields just the handler, and combining a null handler leaves the list unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddStatusChanged(LicenseManager2.StatusChangedHandler handler)
		{
			LicenseManager2.StatusChangedHandler current = LicenseManager2.statusChanged;
			LicenseManager2.StatusChangedHandler previous;
			do
			{
				previous = current;
				LicenseManager2.StatusChangedHandler combined = (LicenseManager2.StatusChangedHandler)Delegate.Combine(previous, handler);
				current = Interlocked.CompareExchange<LicenseManager2.StatusChangedHandler>(ref LicenseManager2.statusChanged, combined, previous);
			}
			while (!object.ReferenceEquals(current, previous));
		}

		/// <summary>
		/// This uses the same retry loop as the add methods. Delegate.Remove drops the last
		/// occurrence of the handler and returns the list unchanged if the handler is absent. If
		/// the last handler goes, the field becomes null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveStatusChanged(LicenseManager2.StatusChangedHandler handler)
		{
			LicenseManager2.StatusChangedHandler current = LicenseManager2.statusChanged;
			LicenseManager2.StatusChangedHandler previous;
			do
			{
				previous = current;
				LicenseManager2.StatusChangedHandler reduced = (LicenseManager2.StatusChangedHandler)LicenseManager2.RemoveDelegate(previous, handler);
				current = Interlocked.CompareExchange<LicenseManager2.StatusChangedHandler>(ref LicenseManager2.statusChanged, reduced, previous);
			}
			while (!object.ReferenceEquals(current, previous));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetActivated()
		{
			return LicenseManager2.activated;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetActivated(bool value)
		{
			LicenseManager2.activated = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetProductKey()
		{
			return LicenseManager2.productKey;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetProductKey(string value)
		{
			LicenseManager2.productKey = value;
		}

		/// <summary>
		/// This does not return the stored hardwareId field. It asks LicenseHelper each time, so
		/// its value can differ from License_HardwareID, which only reads and writes the field.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetHardwareId()
		{
			return hOo3sujjNJ4wYW4ZW70.LicenseHelper.rhQGLm114P();
		}

		/// <summary>
		/// CombineDelegates is a cast wrapper around Delegate.Combine, so this behaves the same as
		/// AddStatusChanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddExpiryHandler(LicenseManager2.ExpiryHandler handler)
		{
			LicenseManager2.ExpiryHandler current = LicenseManager2.expiry;
			LicenseManager2.ExpiryHandler previous;
			do
			{
				previous = current;
				LicenseManager2.ExpiryHandler combined = (LicenseManager2.ExpiryHandler)LicenseManager2.CombineDelegates(previous, handler);
				current = Interlocked.CompareExchange<LicenseManager2.ExpiryHandler>(ref LicenseManager2.expiry, combined, previous);
			}
			while (!object.ReferenceEquals(current, previous));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveExpiryHandler(LicenseManager2.ExpiryHandler handler)
		{
			LicenseManager2.ExpiryHandler current = LicenseManager2.expiry;
			LicenseManager2.ExpiryHandler previous;
			do
			{
				previous = current;
				LicenseManager2.ExpiryHandler reduced = (LicenseManager2.ExpiryHandler)LicenseManager2.RemoveDelegate(previous, handler);
				current = Interlocked.CompareExchange<LicenseManager2.ExpiryHandler>(ref LicenseManager2.expiry, reduced, previous);
			}
			while (!object.ReferenceEquals(current, previous));
		}

		/// <summary>
		/// KeysEqual makes the same LicenseHelper call with object arguments cast to string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool MatchesKey(string key, string other)
		{
			return hOo3sujjNJ4wYW4ZW70.LicenseHelper.bAUGMV6McA(key, other);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetVerified()
		{
			return LicenseManager2.verified;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetVerified(bool value)
		{
			LicenseManager2.verified = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetBlocked()
		{
			return LicenseManager2.blocked;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetBlocked(bool value)
		{
			LicenseManager2.blocked = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetRevoked()
		{
			return LicenseManager2.revoked;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetRevoked(bool value)
		{
			LicenseManager2.revoked = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetOffline()
		{
			return LicenseManager2.offline;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetOffline(bool value)
		{
			LicenseManager2.offline = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetTrialExpired()
		{
			return LicenseManager2.trialExpired;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetTrialExpired(bool value)
		{
			LicenseManager2.trialExpired = value;
		}

		/// <summary>
		/// Neither counter setter checks its range, so negative values are stored as given.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetUsageCount()
		{
			return LicenseManager2.usageCount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetUsageCount(int value)
		{
			LicenseManager2.usageCount = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetRetryCount()
		{
			return LicenseManager2.retryCount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetRetryCount(int value)
		{
			LicenseManager2.retryCount = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetStatusCode()
		{
			return LicenseManager2.statusCode;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetStatusCode(int value)
		{
			LicenseManager2.statusCode = value;
		}

		/// <summary>
		/// This property is the only accessor for the hardwareId field that Reset fills.
		/// GetHardwareId bypasses the field.
		/// </summary>
		public static string License_HardwareID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return LicenseManager2.hardwareId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				LicenseManager2.hardwareId = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetLicenseMode()
		{
			return LicenseManager2.licenseMode;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetLicenseMode(int value)
		{
			LicenseManager2.licenseMode = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetGraceLevel()
		{
			return LicenseManager2.graceLevel;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetGraceLevel(int value)
		{
			LicenseManager2.graceLevel = value;
		}

		/// <summary>
		/// This uses the same compare-and-swap loop as AddExpiryHandler, on the validation field.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddValidationHandler(LicenseManager2.ValidationHandler handler)
		{
			LicenseManager2.ValidationHandler current = LicenseManager2.validation;
			LicenseManager2.ValidationHandler previous;
			do
			{
				previous = current;
				LicenseManager2.ValidationHandler combined = (LicenseManager2.ValidationHandler)LicenseManager2.CombineDelegates(previous, handler);
				current = Interlocked.CompareExchange<LicenseManager2.ValidationHandler>(ref LicenseManager2.validation, combined, previous);
			}
			while (!object.ReferenceEquals(current, previous));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveValidationHandler(LicenseManager2.ValidationHandler handler)
		{
			LicenseManager2.ValidationHandler current = LicenseManager2.validation;
			LicenseManager2.ValidationHandler previous;
			do
			{
				previous = current;
				LicenseManager2.ValidationHandler reduced = (LicenseManager2.ValidationHandler)LicenseManager2.RemoveDelegate(previous, handler);
				current = Interlocked.CompareExchange<LicenseManager2.ValidationHandler>(ref LicenseManager2.validation, reduced, previous);
			}
			while (!object.ReferenceEquals(current, previous));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Licensing.LicenseType.LicenseMode GetLicenseKind()
		{
			return LicenseManager2.licenseKind;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetLicenseKind(Licensing.LicenseType.LicenseMode value)
		{
			LicenseManager2.licenseKind = value;
		}

		/// <summary>
		/// A null or empty input is replaced by a one-element array holding a single zero byte, so
		/// LicenseHelper always receives at least one byte. For example, an empty file from
		/// LoadLicenseFile arrives here as length 0 and is sent on as [0]. Each call uses a new
		/// LicenseHelper instance, and the licenseData field is not changed here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StoreLicenseData(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				data = new byte[1];
			}
			new hOo3sujjNJ4wYW4ZW70.LicenseHelper().GpxGcKUhvm(data);
		}

		/// <summary>
		/// This returns the array reference held in the field, so changes a caller makes to its
		/// elements are seen by later readers. After Reset the result has length 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] GetLicenseData()
		{
			return LicenseManager2.licenseData;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetLicenseData(byte[] value)
		{
			LicenseManager2.licenseData = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime GetLastCheck()
		{
			return LicenseManager2.lastCheck;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetLastCheck(DateTime value)
		{
			LicenseManager2.lastCheck = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SortedList GetSettingsTable()
		{
			return LicenseManager2.settingsTable;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetSettingsTable(SortedList value)
		{
			LicenseManager2.settingsTable = value;
		}

		/// <summary>
		/// This uses the same lock-free add as AddStatusChanged, on the error field.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddErrorHandler(LicenseManager2.ErrorHandler handler)
		{
			LicenseManager2.ErrorHandler current = LicenseManager2.error;
			LicenseManager2.ErrorHandler previous;
			do
			{
				previous = current;
				LicenseManager2.ErrorHandler combined = (LicenseManager2.ErrorHandler)Delegate.Combine(previous, handler);
				current = Interlocked.CompareExchange<LicenseManager2.ErrorHandler>(ref LicenseManager2.error, combined, previous);
			}
			while (!object.ReferenceEquals(current, previous));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveErrorHandler(LicenseManager2.ErrorHandler handler)
		{
			LicenseManager2.ErrorHandler current = LicenseManager2.error;
			LicenseManager2.ErrorHandler previous;
			do
			{
				previous = current;
				LicenseManager2.ErrorHandler reduced = (LicenseManager2.ErrorHandler)LicenseManager2.RemoveDelegate(previous, handler);
				current = Interlocked.CompareExchange<LicenseManager2.ErrorHandler>(ref LicenseManager2.error, reduced, previous);
			}
			while (!object.ReferenceEquals(current, previous));
		}

		/// <summary>
		/// ValidateKey reaches the same LicenseHelper check through an object argument.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsValidKey(string key)
		{
			return hOo3sujjNJ4wYW4ZW70.LicenseHelper.GNtG4hfATJ(key);
		}

		/// <summary>
		/// FileMode.Open throws if the file does not exist. The buffer is sized from the stream
		/// length, so the whole file is read with one Read call into one array, and the stream is
		/// closed before the bytes are stored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LoadLicenseFile(string path)
		{
			FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
			byte[] array = new byte[fileStream.Length];
			fileStream.Read(array, 0, array.Length);
			fileStream.Close();
			LicenseManager2.WriteLicenseBytes(array);
		}

		/// <summary>
		/// The arguments are reordered before forwarding. For example, BuildStatusCode(a, b, c, d)
		/// calls ComputeStatusCode(b, d, a, c), which passes them in that order to
		/// BuildFallbackKey. Changing the order here changes which input lands in which slot.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string BuildStatusCode(bool first, bool second, bool third, bool fourth)
		{
			return (string)LicenseManager2.ComputeStatusCode(second, fourth, first, third);
		}

		/// <summary>
		/// The lookup result is returned as object. Callers such as Reset cast it to string, so a
		/// non-string result would throw InvalidCastException there.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLocalizedText(int id)
		{
			return ResourceStrings.ResourceLookup.fAX2xRlfe(id);
		}

		/// <summary>
		/// DateTime.Now is local time, so lastCheck values are local. They shift with time zone or
		/// daylight-saving changes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DateTime GetCurrentTime()
		{
			return DateTime.Now;
		}

		/// <summary>
		/// Both arguments are cast to Delegate, so passing a non-delegate object throws
		/// InvalidCastException. Null passes through the cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object RemoveDelegate(object source, object value)
		{
			return Delegate.Remove((Delegate)source, (Delegate)value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CombineDelegates(object first, object second)
		{
			return Delegate.Combine((Delegate)first, (Delegate)second);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool KeysEqual(object key, object other)
		{
			return hOo3sujjNJ4wYW4ZW70.LicenseHelper.bAUGMV6McA((string)key, (string)other);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ValidateKey(object key)
		{
			return hOo3sujjNJ4wYW4ZW70.LicenseHelper.GNtG4hfATJ((string)key);
		}

		/// <summary>
		/// This returns the number of bytes Stream.Read actually placed into the buffer, which can
		/// be fewer than count.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ReadStream(object stream, object buffer, int offset, int count)
		{
			return ((Stream)stream).Read((byte[])buffer, offset, count);
		}

		/// <summary>
		/// A null argument survives the byte[] cast, and StoreLicenseData then replaces it with a
		/// one-byte array.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteLicenseBytes(object data)
		{
			LicenseManager2.StoreLicenseData((byte[])data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ComputeStatusCode(bool first, bool second, bool third, bool fourth)
		{
			return Licensing.CollectionTypes.BuildFallbackKey(first, second, third, fourth);
		}

		/// <summary>
		/// Both the static and the instance constructor call this, so it runs at least once per
		/// instance created plus once at type setup.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeDependencies()
		{
			Bootstrap.StartupTrigger.Preload();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void StartMonitoring()
		{
			AppBootstrap.Bootstrapper.kLjw4iIsCLsZtxc4lksN0j();
		}

		/// <summary>
		/// These flags and counters are static and shared by the whole process. The accessors read
		/// and write them without synchronization, and Reset sets all of them together.
		/// </summary>
		private static bool activated;

		private static bool verified;

		private static bool blocked;

		private static bool revoked;

		private static bool offline;

		private static bool trialExpired;

		private static int usageCount;

		private static int retryCount;

		private static string productKey;

		private static string hardwareId;

		private static int licenseMode;

		private static int graceLevel;

		private static int statusCode;

		private static Licensing.LicenseType.LicenseMode licenseKind;

		/// <summary>
		/// This holds the local time of the last Reset unless SetLastCheck overwrites it.
		/// </summary>
		private static DateTime lastCheck;

		/// <summary>
		/// SortedList keeps its entries ordered by key, and the instance Reset creates starts
		/// empty.
		/// </summary>
		private static SortedList settingsTable;

		private static byte[] licenseData;

		/// <summary>
		/// These four fields stay null until a first Add and change only through the
		/// compare-and-swap loops.
		/// </summary>
		private static LicenseManager2.StatusChangedHandler statusChanged;

		private static LicenseManager2.ExpiryHandler expiry;

		private static LicenseManager2.ValidationHandler validation;

		private static LicenseManager2.ErrorHandler error;

		/// <summary>
		/// The four delegate types share one signature but are distinct types. Delegate.Combine
		/// throws ArgumentException if delegates of two of these types are mixed.
		/// </summary>
		internal delegate void StatusChangedHandler(object sender, EventArgs e);

		internal delegate void ExpiryHandler(object sender, EventArgs e);

		internal delegate void ValidationHandler(object sender, EventArgs e);

		internal delegate void ErrorHandler(object sender, EventArgs e);
	}
}
