using System.Security.Claims;
using Microsoft.AspNetCore.Http;

internal sealed class ClaimsUserResolver : IClaimsMapper
{
	public StringPair MapClaims(ClaimsPrincipal claims)
	{
		Claim claim = claims.GetUserClaim();
		string text = claim != null ? claim.Value : null;
		return new StringPair(text, claims.Identity.Name);
	}
}
