/*
 * Runs as a hosted background service that, on a timer, takes pending events from the store, caps
 * them by a daily upload limit, builds a batch and posts it. StartAsync starts the timer, OnTimer
 * lets only one cycle run at a time through an interlocked flag, and ExecuteCycle moves the timer
 * to a slower retry period after a failure and back after a success. After MaxFailures consecutive
 * failures the store is stopped and the timer halted. Events named KeepAlive or HealthCheck bypass
 * the daily limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Diagnostic.DataCollectors;

internal sealed class PeriodicWorkerService : IHostedService, IDisposable
{
    private readonly EventStore _store;

    private readonly EventUploader _uploader;

    private readonly AmplitudeBatchBuilder _batchBuilder;

    private readonly ILogger<PeriodicWorkerService> _logger;

    private readonly int _maxFailures;

    private readonly TimeSpan _interval;

    private readonly TimeSpan _retryInterval;

    private readonly int _dailyLimit;

    private readonly DailyCounterStore _counterStore;

    private Timer _timer;

    private int _failureCount;

    private int _uploadedToday;

    /// <summary>
    /// Starts as DateTime.MinValue, so the first cycle always loads the count from the counter
    /// store.
    /// </summary>
    private DateTime _currentDay;

    /// <summary>
    /// 0 when idle, 1 while a cycle runs; set and cleared only through Interlocked.
    /// </summary>
    private int _isRunning;

    private List<string> _exemptEvents;

    public PeriodicWorkerService(EventStore store, EventUploader uploader, AmplitudeBatchBuilder batchBuilder, ILogger<PeriodicWorkerService> logger, IOptions<BackoffSettings> backoffOptions)
    {
        _store = store;
        _uploader = uploader;
        _batchBuilder = batchBuilder;
        _logger = logger;
        BackoffSettings backoff = backoffOptions.Value;
        _interval = TimeSpan.FromSeconds(backoff.InitialDelay);
        _retryInterval = TimeSpan.FromSeconds(backoff.MaxDelay);
        _maxFailures = backoff.MaxFailures;
        _dailyLimit = 1000;
        _counterStore = new DailyCounterStore(logger);
        _exemptEvents = new List<string> { nameof(MetricEvent.KeepAlive), nameof(MetricEvent.HealthCheck) };
    }

    private void OnTimer(object state)
    {
        // CompareExchange returns the old value, so only a caller that found 0 and set 1 starts a
        // cycle and overlapping ticks are skipped; the finally block in ExecuteCycle clears the
        // flag.
        if (Interlocked.CompareExchange(ref _isRunning, 1, 0) != 1)
        {
            _ = ExecuteCycle();
        }
    }

    private async Task ExecuteCycle()
    {
        try
        {
            if (_store.IsStopped())
                return;
            // Materialized once so the checks and filtering below work on one snapshot.
            var pending = _store.TakeAll().ToArray();
            if (pending.Length == 0)
                return;
            ResetDailyCounter();
            IEnumerable<IMetricsContext> events = FetchQueue(pending);
            if (!events.Any())
                return;
            EventBatch batch = _batchBuilder.BuildBatch(events);
            if (!batch.Events.Any())
                return;
            try
            {
                await _uploader.PostPayloadAsync(batch, default(CancellationToken));
                // After failures the timer is on the retry period, so the first success restores
                // the normal interval.
                if (_failureCount > 0)
                    _timer?.Change(_interval, _interval);
                _failureCount = 0;
            }
            catch (Exception exception)
            {
                // Only the first failure switches to the retry period; later ones just count. With
                // the defaults the period goes from 10 s to 60 s, and the thirtieth consecutive
                // failure stops sending.
                if (_failureCount == 0)
                    _timer?.Change(_retryInterval, _retryInterval);
                _failureCount++;
                if (_failureCount >= _maxFailures)
                {
                    _store.Stop();
                    _logger.LogError(exception, "[METRICS] Exception occurred while trying to send metrics to the masterservice {0} consecutive times in a row. Stopping sending events.", _failureCount);
                    await StopAsync(CancellationToken.None);
                }
            }
        }
        finally
        {
            // Cleared in finally so early returns and exceptions still let the next tick run.
            Interlocked.Exchange(ref _isRunning, 0);
        }
    }

    private void ResetDailyCounter()
    {
        // Reloads the stored count at most once per UTC day.
        if (_currentDay == DateTime.UtcNow.Date)
            return;
        _currentDay = DateTime.UtcNow.Date;
        _counterStore.ResetIfStale();
        _uploadedToday = _counterStore.ReadCount();
    }

    private IEnumerable<IMetricsContext> FetchQueue(IEnumerable<IMetricsContext> events)
    {
        // Exempt events are returned on every path, whatever the count.
        IEnumerable<IMetricsContext> exempt = events.Where(IsExempt);
        if (_uploadedToday >= _dailyLimit)
        {
            return exempt;
        }

        try
        {
            // Re-read from the counter store on each batch under the limit, so the in-memory count
            // follows the stored one.
            _uploadedToday = _counterStore.ReadCount();

            if (_uploadedToday >= _dailyLimit)
            {
                return exempt;
            }

            // Takes only as many non-exempt events as remain in the day's allowance. Example:
            // limit 1000, 995 counted and 8 candidates gives 5 events and a count of 1000, which
            // logs the limit error.
            IMetricsContext[] counted = (from item in events
                where !_exemptEvents.Contains(item.GetName())
                select item).Take(_dailyLimit - _uploadedToday).ToArray();
            if (counted.Length > 0)
            {
                _uploadedToday += counted.Length;
                _counterStore.TrySaveCount(_uploadedToday);
                if (_uploadedToday >= _dailyLimit)
                    _logger.LogError("[METRICS] Hard upload limit reached");
                return exempt.Concat(counted);
            }
        }
        catch (Exception ex)
        {
            // On a counter store failure only the exempt events go into this cycle's batch.
            _logger.LogError(ex.Message);
        }

        return exempt;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        // Due time zero runs the first cycle at once, then every InitialDelay seconds.
        _timer = new Timer(OnTimer, null, TimeSpan.Zero, _interval);
        _logger.LogInformation("[METRICS] Started sending metrics and events service.");
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        // Halts further ticks without disposing; Dispose releases the timer.
        _timer?.Change(Timeout.Infinite, 0);
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _timer?.Dispose();
    }

    private bool IsExempt(IMetricsContext item)
    {
        return _exemptEvents.Contains(item.GetName());
    }
}
