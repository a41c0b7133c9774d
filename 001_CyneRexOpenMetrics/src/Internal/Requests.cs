using Newtonsoft.Json;

// Запрос токена у IdP по логину и хэшу пароля
internal sealed class AuthRequest
{
    [JsonProperty("client_id", NullValueHandling = NullValueHandling.Ignore)]
    private string _clientId;

    [JsonProperty("client_name", NullValueHandling = NullValueHandling.Ignore)]
    private string _clientName;

    [JsonProperty("login", NullValueHandling = NullValueHandling.Ignore)]
    private string _login;

    [JsonProperty("password_hash", NullValueHandling = NullValueHandling.Ignore)]
    private string _passwordHash;

    [JsonProperty("scope", NullValueHandling = NullValueHandling.Ignore)]
    private string _scope;

    [JsonProperty("audience", NullValueHandling = NullValueHandling.Ignore)]
    private string _audience;

    public string GetClientId() => _clientId;
    public void SetClientId(string value) => _clientId = value;
    public string GetClientName() => _clientName;
    public void SetClientName(string value) => _clientName = value;
    public void SetLogin(string value) => _login = value;
    public string GetPasswordHash() => _passwordHash;
    public void SetPasswordHash(string value) => _passwordHash = value;
    public string GetScope() => _scope;
    public void SetScope(string value) => _scope = value;
    public string GetAudience() => _audience;
    public void SetAudience(string value) => _audience = value;
}

// Запрос обновления токена по уже выданному токену
internal sealed class TokenRequest
{
    [JsonProperty("token")]
    private readonly string _token;

    public TokenRequest(string token)
    {
        _token = token;
    }
}

// Имя конечной точки, адрес которой строит IEndpointResolver
internal sealed class EndpointRequest
{
    private readonly string _name;

    public EndpointRequest(string name)
    {
        _name = name;
    }

    public string GetName() => _name;
}
