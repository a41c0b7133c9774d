/// <summary>
/// Immutable pair of two strings.
/// </summary>
internal sealed class StringPair
{
    private readonly string _first;

    private readonly string _second;

    public StringPair(string first, string second)
    {
        _first = first;
        _second = second;
    }

    public string First
    {
        get { return _first; }
    }

    public string Second
    {
        get { return _second; }
    }
}
