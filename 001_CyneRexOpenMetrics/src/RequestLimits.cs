/// <summary>
/// Holds an optional item-count limit, an optional byte-size limit and a log verbosity, each behind
/// a get/set pair. Both limits start null, and verbosity starts as Enabled.
/// </summary>
internal class RequestLimits
{
    private uint? maxItems;
    private uint? maxBytes;

    private LogVerbosity verbosity = LogVerbosity.Enabled;

    public uint? GetMaxItems()
    {
        return maxItems;
    }

    public void SetMaxItems(uint? value)
    {
        maxItems = value;
    }

    public uint? GetMaxBytes()
    {
        return maxBytes;
    }

    public void SetMaxBytes(uint? value)
    {
        maxBytes = value;
    }

    public LogVerbosity GetVerbosity()
    {
        return verbosity;
    }

    public void SetVerbosity(LogVerbosity value)
    {
        verbosity = value;
    }
}
