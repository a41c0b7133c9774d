using System;
using System.Net.Http;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

internal sealed class StringBox
{
	private string storedValue;

	public string GetValue()
	{
		return storedValue;
	}

	public void SetValue(string _value)
	{
		storedValue = _value;
	}
}

internal sealed class JsonClaimUserResolver : IClaimsMapper
{
	public StringPair MapClaims(ClaimsPrincipal claims)
	{
		Claim claim = claims.FindFirst(StringTable.hm(489547829));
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

internal static class DisposableExtensions
{
	public static IDisposable Combine(this IDisposable disposable, IDisposable otherDisposable)
	{
		return new CompositeDisposable(disposable, otherDisposable);
	}

	private sealed class CompositeDisposable : IDisposable
	{
		private readonly IDisposable first;

		private readonly IDisposable second;

		public CompositeDisposable(IDisposable _disposable, IDisposable _otherDisposable)
		{
			first = _disposable;
			second = _otherDisposable;
		}

		public void Dispose()
		{
			IDisposable disposable = second;
			if (disposable != null)
			{
				disposable.Dispose();
			}
			IDisposable disposable2 = first;
			if (disposable2 != null)
			{
				disposable2.Dispose();
			}
		}
	}
}
