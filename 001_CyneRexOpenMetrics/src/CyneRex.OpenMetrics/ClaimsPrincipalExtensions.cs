using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Security.Principal;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

internal static class ClaimsPrincipalExtensions
{
	public static Claim GetUserClaim(this ClaimsPrincipal user)
	{
		return user.FindFirst(StringTable.hm(489549681));
	}
}
