internal sealed class StringPair
{
    private readonly string _first;

    private readonly string _second;

    public StringPair(string name, string description)
    {
        _first = name;
        _second = description;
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
