/*
 * Pairs a key with a label for JSON output, in which only the Key property is written.
 */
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

    public KeyLabel(string key, string label)
    {
        // An empty key becomes null so the JsonProperty setting leaves Key out of the output.
        _key = key != string.Empty ? key : null;
        _label = label;
    }
}
