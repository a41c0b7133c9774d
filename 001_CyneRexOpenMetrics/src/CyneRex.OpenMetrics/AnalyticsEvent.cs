/*
 * Holds one named metrics event with its creation time and an optional property map, exposed
 * through the IMetricsContext getters.
 */
using System;
using System.Collections.Generic;

internal sealed class AnalyticsEvent : IMetricsContext
{
    private readonly string _name;

    private readonly long _timestamp;

    private IReadOnlyDictionary<string, object> _properties;

    public string GetName()
    {
        return _name;
    }

    public long GetTimestamp()
    {
        return _timestamp;
    }

    public IReadOnlyDictionary<string, object> GetProperties()
    {
        return _properties;
    }

    public AnalyticsEvent(string message)
    {
        _name = message;
        // Captured once at construction as Unix milliseconds in UTC, so the value is the creation
        // time, not the upload time.
        _timestamp = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeMilliseconds();
    }

    public void SetProperties(IReadOnlyDictionary<string, object> value)
    {
        _properties = value;
    }
}
