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

    public TokenProvider(IOptions<CredentialsOptions> credentialsOptions, ITokenRequester jwtTokenGenerator, IMemoryCache cache)
    {
        _logger = LogManager.GetCurrentClassLogger();
        _credentials = credentialsOptions.Value;
        _tokenRequester = jwtTokenGenerator;
        _cache = cache;
        if (!Global.UserAuthInfo.GetAuthInfoFromRegistry("zn_auth_infoasna", out var login, out var passwordHash))
            return;
        if (!string.IsNullOrEmpty(_credentials.LoginOverride))
            login = _credentials.LoginOverride;
        if (!string.IsNullOrEmpty(_credentials.PasswordHashOverride))
            passwordHash = _credentials.PasswordHashOverride;
        AuthRequest val = new AuthRequest();
        val.ub("<client-id>");
        val.ud("<client-name>");
        val.gn(login?.Replace("@", string.Empty));
        val.gp(passwordHash);
        _defaultRequest = val;
    }

    public async Task<string> GetToken()
    {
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
            DateTime expiryDate = jwtToken.ValidTo.AddSeconds(-30.0);
            if (_protectedLogin == null)
            {
                StoreProtectedLogin(jwtToken.Claims.FirstOrDefault(claim => claim.Type == StringTable.hm(489549681))?.Value);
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

        ProtectedMemory.Unprotect(_protectedLogin, MemoryProtectionScope.SameLogon);
        AuthRequest val = new AuthRequest();
        val.gn(Encoding.UTF8.GetString(_protectedLogin).Trim(default(char)));
        val.gp(_defaultRequest.go());
        val.ud(_defaultRequest.uc());
        val.uf(_defaultRequest.ue());
        val.ub(_defaultRequest.ua());
        val.uh(_defaultRequest.ug());
        AuthRequest result = val;
        byte[] array = _protectedLogin;
        ProtectedMemory.Protect(array, MemoryProtectionScope.SameLogon);
        return result;
    }

    private void StoreProtectedLogin(string txt)
    {
        if (string.IsNullOrEmpty(txt))
        {
            return;
        }

        try
        {
            byte[] bytes = Encoding.UTF8.GetBytes(txt);
            _protectedLogin = bytes;
            int num = -_protectedLogin.Length & 0xF;
            int num2 = _protectedLogin.Length + num;
            Array.Resize(ref _protectedLogin, num2);
            ProtectedMemory.Protect(_protectedLogin, MemoryProtectionScope.SameLogon);
        }
        catch
        {
            _protectedLogin = null;
        }
    }
}
