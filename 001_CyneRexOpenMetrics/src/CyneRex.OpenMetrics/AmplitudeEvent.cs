/*
 * Holds one analytics event as a plain mutable data object that Newtonsoft.Json serializes under
 * the snake_case names in each JsonProperty attribute. The wire names come only from those
 * attributes, not from the C# property names. Every property is a bare get/set over its backing
 * field with no checks, so null strings and zero numbers pass through unchanged.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

internal sealed class AmplitudeEvent
{
	private string userId;

	private string deviceId;

	private string eventType;

	private long time;

	/// <summary>
	/// The setter stores the dictionary reference it is given, so later changes to a mutable
	/// dictionary behind it show up when the event is serialized.
	/// </summary>
	private IReadOnlyDictionary<string, object> eventProperties;

	private IReadOnlyDictionary<string, object> userProperties;

	private string appVersion;

	private string platform;

	private string osName;

	private string osVersion;

	private string language;

	private string ipAddress;

	private long sessionId;

	private string insertId;

	/// <summary>
	/// Renaming a C# property leaves the JSON untouched; only changing the attribute string changes
	/// the output key.
	/// </summary>
	[JsonProperty("user_id")]
	public string UserId
	{
		get
		{
			return userId;
		}
		set
		{
			userId = value;
		}
	}

	[JsonProperty("device_id")]
	public string DeviceId
	{
		get
		{
			return deviceId;
		}
		set
		{
			deviceId = value;
		}
	}

	[JsonProperty("event_type")]
	public string EventType
	{
		get
		{
			return eventType;
		}
		set
		{
			eventType = value;
		}
	}

	/// <summary>
	/// A long with no conversion here, so whatever unit the caller uses is what gets serialized.
	/// </summary>
	[JsonProperty("time")]
	public long Time
	{
		get
		{
			return time;
		}
		set
		{
			time = value;
		}
	}

	[JsonProperty("event_properties")]
	public IReadOnlyDictionary<string, object> EventProperties
	{
		get
		{
			return eventProperties;
		}
		set
		{
			eventProperties = value;
		}
	}

	[JsonProperty("user_properties")]
	public IReadOnlyDictionary<string, object> UserProperties
	{
		get
		{
			return userProperties;
		}
		set
		{
			userProperties = value;
		}
	}

	[JsonProperty("app_version")]
	public string AppVersion
	{
		get
		{
			return appVersion;
		}
		set
		{
			appVersion = value;
		}
	}

	[JsonProperty("platform")]
	public string Platform
	{
		get
		{
			return platform;
		}
		set
		{
			platform = value;
		}
	}

	[JsonProperty("os_name")]
	public string OsName
	{
		get
		{
			return osName;
		}
		set
		{
			osName = value;
		}
	}

	[JsonProperty("os_version")]
	public string OsVersion
	{
		get
		{
			return osVersion;
		}
		set
		{
			osVersion = value;
		}
	}

	[JsonProperty("language")]
	public string Language
	{
		get
		{
			return language;
		}
		set
		{
			language = value;
		}
	}

	[JsonProperty("ip")]
	public string IpAddress
	{
		get
		{
			return ipAddress;
		}
		set
		{
			ipAddress = value;
		}
	}

	/// <summary>
	/// A long that defaults to 0 when never set, and is serialized as 0 rather than left out.
	/// </summary>
	[JsonProperty("session_id")]
	public long SessionId
	{
		get
		{
			return sessionId;
		}
		set
		{
			sessionId = value;
		}
	}

	[JsonProperty("insert_id")]
	public string InsertId
	{
		get
		{
			return insertId;
		}
		set
		{
			insertId = value;
		}
	}
}
