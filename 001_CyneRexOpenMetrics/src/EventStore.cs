using System.Collections.Concurrent;
using System.Collections.Generic;

// Очередь событий Amplitude, которую периодически выгружает PeriodicWorkerService
internal sealed class EventStore
{
    private readonly ConcurrentQueue<IMetricsContext> _events = new ConcurrentQueue<IMetricsContext>();

    private volatile bool _stopped;

    // Добавить событие; после остановки события не принимаются
    public void Add(IMetricsContext item)
    {
        if (!_stopped)
            _events.Enqueue(item);
    }

    // Забрать все накопленные события
    public IEnumerable<IMetricsContext> TakeAll()
    {
        var result = new List<IMetricsContext>();
        while (_events.TryDequeue(out var item))
            result.Add(item);
        return result;
    }

    // Остановлена ли отправка
    public bool IsStopped()
    {
        return _stopped;
    }

    // Остановить отправку и очистить очередь
    public void Stop()
    {
        _stopped = true;
        TakeAll();
    }
}
