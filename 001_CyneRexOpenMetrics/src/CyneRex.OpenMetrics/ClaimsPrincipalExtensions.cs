/*
 * Returns the principal's first claim of one fixed type, or null.
 */
using System.Security.Claims;

internal static class ClaimsPrincipalExtensions
{
	public static Claim GetUserClaim(this ClaimsPrincipal user)
	{
		return user.FindFirst(StringTable.GetString(489549681));
	}
}
