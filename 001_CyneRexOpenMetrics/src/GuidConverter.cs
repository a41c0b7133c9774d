/*
 * Parses a 36-character hyphenated Guid string; any other string, an unhyphenated 32-digit one
 * included, becomes the Guid of its UTF-8 MD5 digest.
 */
using System.Security.Cryptography;
using System.Text;

internal static class GuidConverter
{
    public static System.Guid ToGuid(string from)
    {
        return from.Length == 36 && System.Guid.TryParse(from, out System.Guid parsed)
            ? parsed
            : HashToGuid(from);
    }

    private static System.Guid HashToGuid(string from)
    {
        using var md5 = MD5.Create();

        return new System.Guid(
            md5.ComputeHash(
                Encoding.UTF8.GetBytes(from)
            )
        );
    }
}
