/*
 * Declares internal contracts for status probing, flushing, text transformation, claim mapping,
 * token requests, credentials, health-report filtering, metadata, metric context and endpoint
 * resolution. Several compose: IValueProvider<T> joins IStatusProvider and IRefreshable and hides
 * the object-returning GetState with a typed one, and IEnumerableSource<T> extends IProbeSource
 * with a typed provider.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Diagnostics.HealthChecks;

internal interface IStatusProvider
{
    bool IsReady();
    object GetState();
    void Reset();
}

internal interface IRefreshable
{
    void Flush();
}

internal interface ITextTransformer
{
    string Transform(string value);
}

internal interface IClaimsMapper
{
    StringPair MapClaims(ClaimsPrincipal principal);
}

internal interface IValueProvider<T> : IStatusProvider, IRefreshable
{
    /// <summary>
    /// The new modifier hides IStatusProvider.GetState, so a caller holding the base interface
    /// still gets the object overload and implementers must supply both.
    /// </summary>
    new T GetState();
}

internal interface IExpiryProvider
{
    DateTimeOffset GetExpiry();
}

internal interface ITokenRequester
{
    Task<JwtSecurityToken> RequestToken(AuthRequest request, CancellationToken cancellationToken);
    Task<JwtSecurityToken> RequestToken(TokenRequest request, CancellationToken cancellationToken);
    Task<JwtSecurityToken> RequestTokenWithCredentials(TokenRequest request, string login, string passwordHash, string clientId, CancellationToken cancellationToken);
}

internal interface ICredentialProvider
{
    ValueTuple<string, string> GetCredentials();
}

internal interface IProbeSource
{
    IStatusProvider GetProbe();
}

internal interface IHealthReportFilter
{
    HealthReport FilterReport(HealthReport report);
}

internal interface IMetadataProvider
{
    IReadOnlyDictionary<string, string> GetMetadata();
}

internal interface IEnumerableSource<T> : IProbeSource
{
    IValueProvider<T> GetEnumerator();
}

internal interface IMetricsContext
{
    string GetName();
    long GetTimestamp();
    IReadOnlyDictionary<string, object> GetProperties();
    void SetProperties(IReadOnlyDictionary<string, object> properties);
}

internal interface IEndpointResolver
{
    Uri Resolve(EndpointRequest request);
}
