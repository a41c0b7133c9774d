/*
 * Builds strings and SHA-256 values from the Read* and Resolve* helpers for licensing. Four of the
 * Build*String methods join up to four helper values, picked by boolean flags, with a separator
 * string taken from StringResources.Base64Codec. BuildKeyString instead hashes each chosen value
 * and keeps two formatted bytes per group, and a digest of the text built so far stands in for any
 * skipped value. The ComputeSha256 methods hash the UTF-16 bytes of a string and return raw bytes
 * or Base64 text. SaveDataToFile writes a serialized report to a file.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace Licensing;

internal sealed partial class CollectionTypes
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] ComputeSha256Digest(string text)
	{
		// Encoding.Unicode gives UTF-16 little-endian bytes, two per char, so "ab" hashes four
		// bytes and the digest differs from a UTF-8 hash of the same text.
		byte[] data = Encoding.Unicode.GetBytes(text);
		HashAlgorithm hashAlgorithm = null;
		// If the CSP-backed provider can't be constructed, the managed class is used instead; both
		// compute standard SHA-256, so the 32 returned bytes are the same either way.
		try
		{
			hashAlgorithm = new SHA256CryptoServiceProvider();
		}
		catch (Exception)
		{
			hashAlgorithm = new SHA256Managed();
		}
		return hashAlgorithm.ComputeHash(data);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] ComputeSha256Hash(string text)
	{
		byte[] data = Encoding.Unicode.GetBytes(text);
		// The bytes pass through PrepareBuffer before hashing, which is the only step that sets
		// this method apart from ComputeSha256Digest.
		PrepareBuffer(data);
		HashAlgorithm hashAlgorithm = null;
		try
		{
			hashAlgorithm = new SHA256CryptoServiceProvider();
		}
		catch (Exception)
		{
			hashAlgorithm = new SHA256Managed();
		}
		return hashAlgorithm.ComputeHash(data);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string ComputeSha256Text(string text)
	{
		byte[] data = Encoding.Unicode.GetBytes(text);
		HashAlgorithm hashAlgorithm;
		try
		{
			hashAlgorithm = new SHA256CryptoServiceProvider();
		}
		catch (Exception)
		{
			hashAlgorithm = new SHA256Managed();
		}
		byte[] hash = hashAlgorithm.ComputeHash(data);
		// A 32-byte hash always encodes to 44 Base64 characters ending in a single '=' pad.
		return Convert.ToBase64String(hash);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveDataToFile(string path)
	{
		ReportDocument report = CreateReport();
		byte[] buffer = BlockSerializer.EncodeRecord(report);
		FileStream stream = null;
		try
		{
			// FileMode.Create truncates any existing file, so afterward the file holds only this
			// buffer.
			stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
			stream.Write(buffer, 0, buffer.Length);
		}
		finally
		{
			// The finally block closes the handle even when Write throws.
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string BuildCodeString(bool useFirst, bool useSecond, bool useThird, bool useFourth)
	{
		// The separator is added only once result is non-empty. With useFirst false and useSecond
		// and useThird true, the result is ReadBiosValue, separator, ReadMachineValue, with no
		// leading separator. A reader that returns "" also adds no separator, and all flags false
		// gives "".
		string result = "";
		if (useFirst)
		{
			result = ReadPrimaryValue();
		}
		if (useSecond)
		{
			if (result.Length > 0)
			{
				result += StringResources.Base64Codec.GetString(990);
			}
			result += ReadBiosValue();
		}
		if (useThird)
		{
			if (result.Length > 0)
			{
				result += StringResources.Base64Codec.GetString(990);
			}
			result += ReadMachineValue();
		}
		if (useFourth)
		{
			if (result.Length > 0)
			{
				result += StringResources.Base64Codec.GetString(990);
			}
			result += ReadExtraValue();
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string BuildTokenString(bool useFirst, bool useSecond, bool useThird, bool useFourth)
	{
		// Uses the same joining rule as BuildCodeString over a different set of readers.
		string result = "";
		if (useFirst)
		{
			result = ReadPlatformValue();
		}
		if (useSecond)
		{
			if (result.Length > 0)
			{
				result += StringResources.Base64Codec.GetString(990);
			}
			result += ReadAuxiliaryValue();
		}
		if (useThird)
		{
			if (result.Length > 0)
			{
				result += StringResources.Base64Codec.GetString(990);
			}
			result += ReadMachineValue();
		}
		if (useFourth)
		{
			if (result.Length > 0)
			{
				result += StringResources.Base64Codec.GetString(990);
			}
			result += ReadAdapterValue();
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string BuildLabelString(bool useFirst, bool useSecond, bool useThird, bool useFourth)
	{
		// Uses the same joining rule; ReadPrimaryValue and ReadPlatformValue appear here at
		// opposite ends.
		string result = "";
		if (useFirst)
		{
			result = ReadPrimaryValue();
		}
		if (useSecond)
		{
			if (result.Length > 0)
			{
				result += StringResources.Base64Codec.GetString(990);
			}
			result += ReadTertiaryValue();
		}
		if (useThird)
		{
			if (result.Length > 0)
			{
				result += StringResources.Base64Codec.GetString(990);
			}
			result += ReadSecondaryValue();
		}
		if (useFourth)
		{
			if (result.Length > 0)
			{
				result += StringResources.Base64Codec.GetString(990);
			}
			result += ReadPlatformValue();
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string BuildMaskString(bool useFirst, bool useSecond, bool useThird, bool useFourth)
	{
		// Uses the same joining rule; the fourth slot comes from ResolveDeviceId.
		string result = "";
		if (useFirst)
		{
			result = ReadPrimaryValue();
		}
		if (useSecond)
		{
			if (result.Length > 0)
			{
				result += StringResources.Base64Codec.GetString(990);
			}
			result += ReadSerialNumber();
		}
		if (useThird)
		{
			if (result.Length > 0)
			{
				result += StringResources.Base64Codec.GetString(990);
			}
			result += ReadSecondaryValue();
		}
		if (useFourth)
		{
			if (result.Length > 0)
			{
				result += StringResources.Base64Codec.GetString(990);
			}
			result += ResolveDeviceId();
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string BuildKeyString(bool useFirst, bool useSecond, bool useThird, bool useFourth)
	{
		string result = "";
		// This static setting affects every RSACryptoServiceProvider created afterward in the
		// process, not only the ones created here.
		RSACryptoServiceProvider.UseMachineKeyStore = true;
		string format = StringResources.Base64Codec.GetString(996);
		string separator = StringResources.Base64Codec.GetString(990);
		// Each group appends two formatted digest bytes and then the separator. Because indices up
		// to 15 are read, ComputeDigest must return at least 16 bytes.
		if (useFirst)
		{
			byte[] primary = StringResources.Base64Codec.ComputeDigest(Encoding.Unicode.GetBytes(ReadPrimaryValue()));
			result += primary[3].ToString(format);
			result = string.Concat(result, primary[11].ToString(format), separator);
		}
		else
		{
			// Without the first value, a fixed resource string seeds result, so the chained
			// digests below still have input.
			result = StringResources.Base64Codec.GetString(1004);
		}
		if (useSecond)
		{
			byte[] tertiary = StringResources.Base64Codec.ComputeDigest(Encoding.Unicode.GetBytes(ReadTertiaryValue()));
			result += tertiary[3].ToString(format);
			result = string.Concat(result, tertiary[11].ToString(format), separator);
		}
		else
		{
			// A skipped value is replaced by bytes from a digest of result so far, so each group
			// depends on all earlier ones. Each skipped slot reads different positions: 15 and 7
			// here, then 2 and 14, then 1 and 9.
			byte[] current = StringResources.Base64Codec.ComputeDigest(Encoding.Unicode.GetBytes(result));
			result += current[15].ToString(format);
			result = string.Concat(result, current[7].ToString(format), separator);
		}
		if (useThird)
		{
			byte[] secondary = StringResources.Base64Codec.ComputeDigest(Encoding.Unicode.GetBytes(ReadSecondaryValue()));
			result += secondary[3].ToString(format);
			result = string.Concat(result, secondary[11].ToString(format), separator);
		}
		else
		{
			byte[] current = StringResources.Base64Codec.ComputeDigest(Encoding.Unicode.GetBytes(result));
			result += current[2].ToString(format);
			result = string.Concat(result, current[14].ToString(format), separator);
		}
		if (useFourth)
		{
			byte[] board = StringResources.Base64Codec.ComputeDigest(Encoding.Unicode.GetBytes(ResolveBoardId()));
			result += board[3].ToString(format);
			result = string.Concat(result, board[11].ToString(format), separator);
		}
		else
		{
			byte[] current = StringResources.Base64Codec.ComputeDigest(Encoding.Unicode.GetBytes(result));
			result += current[1].ToString(format);
			result = string.Concat(result, current[9].ToString(format), separator);
		}
		// A last digest over the whole string adds two bytes with no trailing separator, so any
		// change to an earlier group changes these final characters.
		byte[] final = StringResources.Base64Codec.ComputeDigest(Encoding.Unicode.GetBytes(result));
		result += final[1].ToString(format);
		result += final[9].ToString(format);
		return result;
	}
}
