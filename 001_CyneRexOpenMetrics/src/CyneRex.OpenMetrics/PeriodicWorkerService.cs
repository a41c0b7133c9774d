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

    private DateTime _currentDay;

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
        _maxFailures = backoff.IdleTimeout;
        _dailyLimit = 1000;
        _counterStore = new DailyCounterStore(logger);
        _exemptEvents = new List<string> { nameof(MetricEvent.KeepAlive), nameof(MetricEvent.HealthCheck) };
    }

    private void OnTimer(object state)
    {
        if (Interlocked.CompareExchange(ref _isRunning, 1, 0) != 1)
        {
            Task task = ExecuteCycle();
        }
    }

    private async Task ExecuteCycle()
    {
        try
        {
            if (_store.gt())
                return;
            var array = _store.gw().ToArray();
            if (array == null || array.Length == 0)
                return;
            ResetDailyCounter();
            IEnumerable<IMetricsContext> value = FetchQueue(array);
            if (!value.Any())
                return;
            EventBatch value2 = _batchBuilder.BuildBatch(value);
            if (!value2.Events.Any())
                return;
            try
            {
                await _uploader.PostPayloadAsync(value2, default(CancellationToken));
                if (_failureCount > 0)
                    _timer?.Change(_interval, _interval);
                _failureCount = 0;
            }
            catch (Exception exception)
            {
                if (_failureCount == 0)
                    _timer?.Change(_retryInterval, _retryInterval);
                _failureCount++;
                if (_failureCount >= _maxFailures)
                {
                    _store.gy();
                    _logger.LogError(exception, "[METRICS] Exception occurred while trying to send metrics to the masterservice {0} consecutive times in a row. Stopping sending events.", _failureCount);
                    await StopAsync(CancellationToken.None);
                }
            }
        }
        finally
        {
            Interlocked.Exchange(ref _isRunning, 0);
        }
    }

    private void ResetDailyCounter()
    {
        DateTime dateTime = DateTime.UtcNow;
        if (_currentDay == dateTime.Date)
            return;
        _currentDay = DateTime.UtcNow.Date;
        _counterStore.ResetIfStale();
        _uploadedToday = _counterStore.ReadCount();
    }

    private IEnumerable<IMetricsContext> FetchQueue(IEnumerable<IMetricsContext> events)
    {
        IEnumerable<IMetricsContext> enumerable = events.Where(IsExempt);
        if (_uploadedToday >= _dailyLimit)
        {
            return enumerable;
        }

        try
        {
            _uploadedToday = _counterStore.ReadCount();

            if (_uploadedToday >= _dailyLimit)
            {
                return enumerable;
            }

            IMetricsContext[] array = (from item in events
                where !_exemptEvents.Contains(item.GetName())
                select item).Take(_dailyLimit - _uploadedToday).ToArray();
            if (array?.Length > 0)
            {
                _uploadedToday += array.Length;
                _counterStore.TrySaveCount(_uploadedToday);
                if (_uploadedToday >= _dailyLimit)
                    _logger.LogError("[METRICS] Hard upload limit reached");
                return enumerable.Concat(array);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex.Message);
        }

        return enumerable;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        _timer = new Timer(OnTimer, null, TimeSpan.Zero, _interval);
        _logger.LogInformation("[METRICS] Started sending metrics and events service.");
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        Timer obj = _timer;
        obj?.Change(-1, 0);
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
