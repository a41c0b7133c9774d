/*
 * Pairs the fixed-type claim value, null if absent, with the identity name.
 */
using System.Security.Claims;

internal sealed class ClaimsUserResolver : IClaimsMapper
{
	public StringPair MapClaims(ClaimsPrincipal claims)
	{
		return new StringPair(claims.GetUserClaim()?.Value, claims.Identity.Name);
	}
}
