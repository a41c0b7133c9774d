using Newtonsoft.Json;

internal sealed class KeyLabel
{
    private readonly string _key;

    private readonly string _label;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Key => _key;

    public string GetLabel()
    {
        return _label;
    }

    public KeyLabel(string path, string payload)
    {
        _key = ((path != string.Empty) ? path : null);
        _label = payload;
    }
}
