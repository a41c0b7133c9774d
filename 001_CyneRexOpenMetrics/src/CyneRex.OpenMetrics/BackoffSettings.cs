/// <summary>
/// Default backoff values; PeriodicWorkerService reads InitialDelay as the normal upload period in
/// seconds, MaxDelay as the retry period in seconds after a failure, and MaxFailures as the
/// consecutive-failure stop threshold.
/// </summary>
internal sealed class BackoffSettings
{
    private int _initialDelay = 10;
    private int _maxDelay = 60;
    private int _pollInterval = 10;
    private int _maxFailures = 30;

    public int InitialDelay
    {
        get { return _initialDelay; }
        set { _initialDelay = value; }
    }

    public int MaxDelay
    {
        get { return _maxDelay; }
        set { _maxDelay = value; }
    }

    public int PollInterval
    {
        get { return _pollInterval; }
        set { _pollInterval = value; }
    }

    public int MaxFailures
    {
        get { return _maxFailures; }
        set { _maxFailures = value; }
    }
}
