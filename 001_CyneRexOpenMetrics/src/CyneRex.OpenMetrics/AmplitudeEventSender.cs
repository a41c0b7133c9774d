/*
 * Builds an AnalyticsEvent from a named event and its properties, then adds it to the EventStore
 * given to the constructor. That store is the only state the class holds.
 */
using System.Collections.Generic;
using CyneRex.OpenMetrics.Amplitude;

internal sealed class AmplitudeEventSender : IAmplitudeProducer
{
	private readonly EventStore events;

	public AmplitudeEventSender(EventStore events)
	{
		this.events = events;
	}

	public void SendMessage(string eventType, IReadOnlyDictionary<string, object> eventProperties)
	{
		// Null or empty event types are dropped silently, so no untyped event reaches the store.
		if (string.IsNullOrEmpty(eventType))
		{
			return;
		}
		events.Add(BuildEvent(eventType, eventProperties));
	}

	private AnalyticsEvent BuildEvent(string eventType, IReadOnlyDictionary<string, object> eventProperties)
	{
		AnalyticsEvent analyticsEvent = new AnalyticsEvent(eventType);
		analyticsEvent.SetProperties(eventProperties);
		return analyticsEvent;
	}
}
