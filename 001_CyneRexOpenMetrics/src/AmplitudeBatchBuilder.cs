/*
 * Turns aggregated metrics contexts into one upload batch of Amplitude events. The constructor
 * reads the API key from options and fixes a session id once. BuildBatch then maps each context
 * through CreateEvent, which copies the context's name, timestamp and properties and fills the
 * device, user and product fields from the shared static info.
 */
using CyneRex.OpenMetrics.Amplitude;
using Microsoft.Extensions.Options;
using System.Collections.Generic;

internal sealed class AmplitudeBatchBuilder
{
    private readonly IAmplitudeStaticInfo staticInfo;
    private readonly string apiKey;
    private readonly long sessionId;

    public AmplitudeBatchBuilder(IAmplitudeStaticInfo amplitudeInfo, IOptions<StringBox> sdkOptions)
    {
        staticInfo = amplitudeInfo;
        apiKey = sdkOptions.Value.GetValue();
        // Unix milliseconds taken at construction, so every event built by this instance shares
        // one session id for the instance's whole lifetime.
        sessionId = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    /// <summary>
    /// Keeps input order and enumerates the sequence once; an empty sequence yields a batch with an
    /// empty event list.
    /// </summary>
    public EventBatch BuildBatch(IEnumerable<IMetricsContext> aggregatedEvents)
    {
        var events = new List<AmplitudeEvent>();
        foreach (var aggregatedEvent in aggregatedEvents)
        {
            events.Add(
                CreateEvent(aggregatedEvent)
            );
        }

        return new EventBatch
        {
            ApiKey = apiKey,
            Events = events
        };
    }

    private AmplitudeEvent CreateEvent(IMetricsContext telemetryEvent)
    {
        // A fresh GUID per event gives each one a distinct insert id, even when two contexts carry
        // identical data.
        var @event = new AmplitudeEvent
        {
            EventType = telemetryEvent.GetName(),
            Time = telemetryEvent.GetTimestamp(),
            EventProperties = telemetryEvent.GetProperties(),
            UserProperties = new Dictionary<string, object>()
            {
                {
                    StringTable.GetString(489549610),
                    staticInfo.ProductId
                },
                {
                    StringTable.GetString(489549784),
                    staticInfo.ProductName
                },
                {
                    StringTable.GetString(489549773),
                    staticInfo.ProductLocale
                },
            },
            Platform = staticInfo.Platform,
            OsName = staticInfo.OsName,
            OsVersion = staticInfo.OsVersion,
            Language = staticInfo.Language,
            UserId = staticInfo.UserId,
            AppVersion = staticInfo.AppVersion,
            IpAddress = StringTable.GetString(489549808),
            SessionId = sessionId,
            InsertId = System.Guid.NewGuid().ToString(),
        };

        return @event;
    }
}
