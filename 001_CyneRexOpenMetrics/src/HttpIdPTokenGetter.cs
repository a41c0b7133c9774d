using System.IdentityModel.Tokens.Jwt;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// Получение JWT у IdP: запрос уходит JSON-ом, в ответе ожидается {"access_token": "..."}
internal sealed class HttpIdPTokenGetter : ITokenRequester
{
    private readonly HttpClient _httpClient;

    private readonly IEndpointResolver _endpointResolver;

    public HttpIdPTokenGetter(HttpClient httpClient, IEndpointResolver endpointResolver)
    {
        _httpClient = httpClient;
        _endpointResolver = endpointResolver;
    }

    public Task<JwtSecurityToken> RequestToken(AuthRequest request, CancellationToken cancellationToken)
    {
        return PostAsync(JObject.FromObject(request), cancellationToken);
    }

    public Task<JwtSecurityToken> RequestToken(TokenRequest request, CancellationToken cancellationToken)
    {
        return PostAsync(JObject.FromObject(request), cancellationToken);
    }

    public Task<JwtSecurityToken> RequestTokenWithCredentials(TokenRequest request, string login, string passwordHash, string clientId, CancellationToken cancellationToken)
    {
        var body = JObject.FromObject(request);
        body["login"] = login;
        body["password_hash"] = passwordHash;
        body["client_id"] = clientId;
        return PostAsync(body, cancellationToken);
    }

    private async Task<JwtSecurityToken> PostAsync(JObject body, CancellationToken cancellationToken)
    {
        var uri = _endpointResolver.Resolve(new EndpointRequest("token"));
        var content = new StringContent(body.ToString(Formatting.None), Encoding.UTF8, StringTable.GetString(489548899));
        using var response = await _httpClient.PostAsync(uri, content, cancellationToken);
        response.EnsureSuccessStatusCode();
        var answer = JObject.Parse(await response.Content.ReadAsStringAsync());
        return new JwtSecurityToken((string)answer["access_token"]);
    }
}
