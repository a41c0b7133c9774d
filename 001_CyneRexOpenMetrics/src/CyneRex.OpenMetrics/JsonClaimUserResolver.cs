using System.Security.Claims;
using Newtonsoft.Json;

internal sealed class JsonClaimUserResolver : IClaimsMapper
{
	public StringPair MapClaims(ClaimsPrincipal claims)
	{
		Claim claim = claims.FindFirst(StringTable.GetString(489547829));
		if (claim == null || string.IsNullOrEmpty(claim.Value))
		{
			return null;
		}
		ClaimPayload payload = JsonConvert.DeserializeObject<ClaimPayload>(claim.Value);
		return new StringPair(payload.UserId, payload.username);
	}

	private sealed class ClaimPayload
	{
		private string userId;

		private string userName;

		[JsonProperty("id")]
		public string UserId
		{
			get
			{
				return userId;
			}
			set
			{
				userId = value;
			}
		}

		public string username
		{
			get
			{
				return userName;
			}
			set
			{
				userName = value;
			}
		}
	}
}
