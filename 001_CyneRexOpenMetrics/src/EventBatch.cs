/*
 * Carries one upload's JSON body, made of the API key, the event list and an options object, named
 * by the JsonProperty attributes.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

internal sealed class EventBatch
{
    private string apiKey;
    private IReadOnlyList<AmplitudeEvent> events;
    private object options;

    [JsonProperty("api_key")]
    public string ApiKey
    {
        get
        {
            return apiKey;
        }
        set
        {
            apiKey = value;
        }
    }

    [JsonProperty("events")]
    public IReadOnlyList<AmplitudeEvent> Events
    {
        get
        {
            return events;
        }
        set
        {
            events = value;
        }
    }

    /// <summary>
    /// The batch builder leaves this null, and the uploader drops null values, so it is then absent
    /// from the JSON.
    /// </summary>
    [JsonProperty("options")]
    public object Options
    {
        get
        {
            return options;
        }
        set
        {
            options = value;
        }
    }
}
