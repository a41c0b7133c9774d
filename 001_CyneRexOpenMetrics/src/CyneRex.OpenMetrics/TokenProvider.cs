/*
 * Supplies a bearer token for metrics calls: it reads stored credentials at construction, requests
 * a token from ITokenRequester and caches it until shortly before it expires. After the first
 * token, a login value from one of its claims is kept in a memory-protected buffer and replaces
 * the stored login in later requests. Failed attempts are counted, and more than ten in a row stop
 * further requests.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using NLog;
using CyneRex.OpenMetrics.Autorization;

internal sealed class TokenProvider : ITokenGenerator
{
    private readonly Logger _logger;

    private readonly AuthRequest _defaultRequest;

    private readonly CredentialsOptions _credentials;

    private readonly ITokenRequester _tokenRequester;

    private readonly IMemoryCache _cache;

    private int _failedAttempts;

    private byte[] _protectedLogin;

    public TokenProvider(IOptions<CredentialsOptions> credentialsOptions, ITokenRequester tokenRequester, IMemoryCache cache)
    {
        _logger = LogManager.GetCurrentClassLogger();
        _credentials = credentialsOptions.Value;
        _tokenRequester = tokenRequester;
        _cache = cache;
        // Without stored credentials the constructor returns here and _defaultRequest stays null.
        if (!Global.UserAuthInfo.GetAuthInfoFromRegistry("zn_auth_infoasna", out var login, out var passwordHash))
            return;
        if (!string.IsNullOrEmpty(_credentials.LoginOverride))
            login = _credentials.LoginOverride;
        if (!string.IsNullOrEmpty(_credentials.PasswordHashOverride))
            passwordHash = _credentials.PasswordHashOverride;
        _defaultRequest = new AuthRequest();
        _defaultRequest.SetClientId("<client-id>");
        _defaultRequest.SetClientName("<client-name>");
        // Any '@' is removed from the login before it is sent.
        _defaultRequest.SetLogin(login?.Replace("@", string.Empty));
        _defaultRequest.SetPasswordHash(passwordHash);
    }

    public async Task<string> GetToken()
    {
        // After eleven consecutive failures this returns null without contacting the server; only
        // a successful request resets the counter.
        if (_failedAttempts > 10)
        {
            return null;
        }

        if (_cache.TryGetValue("metrics_jwt_token_from_password_usd61lk531", out string result))
        {
            return result;
        }

        try
        {
            AuthRequest req = BuildRequest();
            var jwtToken = await _tokenRequester.RequestToken(req, default(CancellationToken));
            result = jwtToken.RawData;
            // Cached until 30 seconds before ValidTo, so a token near expiry is replaced rather
            // than reused.
            DateTime expiryDate = jwtToken.ValidTo.AddSeconds(-30.0);
            if (_protectedLogin == null)
            {
                StoreProtectedLogin(jwtToken.Claims.FirstOrDefault(claim => claim.Type == StringTable.GetString(489549681))?.Value);
            }

            _cache.Set("metrics_jwt_token_from_password_usd61lk531", result, (DateTimeOffset)expiryDate);
            _failedAttempts = 0;
            return result;
        }
        catch (Exception exception)
        {
            _logger.Error(exception);
        }

        _failedAttempts++;
        return null;
    }

    private AuthRequest BuildRequest()
    {
        if (_protectedLogin == null)
        {
            return _defaultRequest;
        }

        // The buffer is decrypted in place, copied into a new request and encrypted again before
        // returning; the Trim removes the zero bytes added as padding.
        ProtectedMemory.Unprotect(_protectedLogin, MemoryProtectionScope.SameLogon);
        AuthRequest request = new AuthRequest();
        request.SetLogin(Encoding.UTF8.GetString(_protectedLogin).Trim(default(char)));
        request.SetPasswordHash(_defaultRequest.GetPasswordHash());
        request.SetClientName(_defaultRequest.GetClientName());
        request.SetScope(_defaultRequest.GetScope());
        request.SetClientId(_defaultRequest.GetClientId());
        request.SetAudience(_defaultRequest.GetAudience());
        ProtectedMemory.Protect(_protectedLogin, MemoryProtectionScope.SameLogon);
        return request;
    }

    private void StoreProtectedLogin(string login)
    {
        if (string.IsNullOrEmpty(login))
        {
            return;
        }

        try
        {
            _protectedLogin = Encoding.UTF8.GetBytes(login);
            // ProtectedMemory needs a length that is a multiple of 16 bytes, so this rounds up.
            // Example: 21 bytes gives padding 11 and a 32-byte buffer.
            int padding = -_protectedLogin.Length & 0xF;
            Array.Resize(ref _protectedLogin, _protectedLogin.Length + padding);
            ProtectedMemory.Protect(_protectedLogin, MemoryProtectionScope.SameLogon);
        }
        catch
        {
            // If protection fails the buffer is dropped, so BuildRequest keeps using the default
            // request.
            _protectedLogin = null;
        }
    }
}
