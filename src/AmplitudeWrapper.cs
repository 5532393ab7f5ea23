/*
 * Queues analytics events and sends them one at a time to the Amplitude HTTP API as GET requests,
 * from a single scene object. logEvent and the user-property setters serialize a JSON event and
 * URL-escape it. If the API key and device id are both set, the full request URL is queued at
 * once; otherwise the escaped payload waits in a second queue. Each frame, Update moves waiting
 * payloads into the send queue, then starts one send coroutine if none is running and the network
 * is reachable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using AmplitudeNS.MiniJSON;
using UnityEngine;
using UnityEngine.Networking;

public class AmplitudeWrapper : MonoBehaviour
{
	private static AmplitudeWrapper _instance;

	/// <summary>
	/// Reuses a component already in the scene, or creates one on a new GameObject; only the
	/// created one is marked DontDestroyOnLoad.
	/// </summary>
	public static AmplitudeWrapper Instance
	{
		get
		{
			if (_instance == null)
			{
				// search if an instance is already present in the scene
				_instance = FindObjectOfType<AmplitudeWrapper>();
				if (_instance == null)
				{
					GameObject container = new GameObject();
					container.name = "AmplitudeWrapper";
					_instance = container.AddComponent<AmplitudeWrapper>();
					DontDestroyOnLoad(_instance);
				}
			}
			return _instance;
		}
	}

	private void Update()
	{
		// Waiting payloads are released only once both the key and the device id are non-empty,
		// and the whole waiting queue is drained in one frame.
		if (m_apiKey != string.Empty && m_device_id != string.Empty && m_waitingForApiKeyQueue.Count > 0)
		{
			while (m_waitingForApiKeyQueue.Count > 0)
			{
				string url = k_url + "?api_key=" + m_apiKey + "&event=" + m_waitingForApiKeyQueue.Dequeue();
				// Identify payloads were serialized with an empty device_id; this splices the
				// now-known id in, escaped like the payload. logEvent payloads contain no such
				// literal, so they pass through unchanged.
				url = url.Replace(WWW.EscapeURL("\"device_id\":\"\""), WWW.EscapeURL("\"device_id\":\"" + m_device_id + "\""));
				m_eventQueue.Enqueue(url);
			}
		}

		// m_bIsWaiting allows only one request in flight; while offline, queued URLs stay queued
		// for a later frame.
		if (!m_bIsWaiting)
		{
			if (m_eventQueue.Count > 0)
			{
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					StartCoroutine(send(m_eventQueue.Dequeue(), 1));
				}
			}
		}
	}

	private const string k_url = "https://api.amplitude.com/httpapi";
	private Coroutine m_currentCoroutine;
	private bool m_bIsWaiting = false;

	private string m_apiKey = string.Empty;
	private string m_device_id = string.Empty;
	private string m_user_id = "null"; // Parse null value as string to allow concatenation

	private Queue<string> m_eventQueue = new Queue<string>();
	private Queue<string> m_waitingForApiKeyQueue = new Queue<string>();

	public void init(string apiKey)
	{
		m_apiKey = apiKey;
	}

	public void SetDeviceID(string deviceID)
	{
		m_device_id = deviceID;
	}

	public void SetUserID(string userID)
	{
		m_user_id = userID;
	}

	public void setUserProperty(string property, string value)
	{
		HandleUserProperty(property, value, "$set");
	}

	public void setUserProperty(string property, int value)
	{
		HandleUserProperty(property, value.ToString(), "$set");
	}

	public void appendUserProperty(string property, float value)
	{
		// F0 rounds to a whole number, so 2.6 is appended as "3".
		HandleUserProperty(property, value.ToString("F0"), "$append");
	}

	private void HandleUserProperty(string property, string value, string type)
	{
		Dictionary<string, object> obj = new Dictionary<string, object>();
		obj.Add("event_type", "$identify");
		obj.Add("device_id", m_device_id);
		obj.Add("user_id", m_user_id);
		obj.Add("app_version", VersionManager.instance.GetVersionTextString());

		// With type $set, property level and value 3 this builds {"$set": {"level":"3"}}; the
		// value is always quoted, even from the int overload.
		string userProperties = "{" + '"' + type + '"' + ": {" + '"' + property + '"' + ":" + '"' + value + '"' + "}}";
		obj.Add("user_properties", userProperties);

		// Serialize writes user_properties as an escaped string; removing every backslash and the
		// quotes around the braces turns it back into a nested JSON object.
		string json = Json.Serialize(obj);
		json = json.Replace(@"\", string.Empty);
		json = json.Replace("\"{\"", "{\"");
		json = json.Replace("\"}}\"", "\"}}");

		if (m_apiKey != string.Empty && m_device_id != string.Empty)
		{
			string url = k_url + "?api_key=" + m_apiKey + "&event=" + WWW.EscapeURL(json);
			m_eventQueue.Enqueue(url);
		}
		else
		{
			// Update splices the device_id in once it is known.
			m_waitingForApiKeyQueue.Enqueue(WWW.EscapeURL(json));
		}
	}

	/// <summary>
	/// Moves each key named in eventHeaders out of properties into a nested event_properties
	/// object, then adds the type, user id, version and insert id at the top level. The caller's
	/// dictionary is changed in place.
	/// </summary>
	public void logEvent(string evt, IDictionary<string, object> properties, List<string> eventHeaders)
	{
		if (properties == null)
		{
			properties = new Dictionary<string, object>();
		}

		IDictionary<string, object> eventProperties = new Dictionary<string, object>();

		for (int i = 0; i < eventHeaders.Count; i++)
		{
			if (properties.ContainsKey(eventHeaders[i]))
			{
				eventProperties.Add(eventHeaders[i], properties[eventHeaders[i]]);
				properties.Remove(eventHeaders[i]);
			}
		}

		properties.Add("event_properties", eventProperties);
		properties.Add("event_type", evt);
		properties.Add("user_id", m_user_id);
		properties.Add("app_version", VersionManager.instance.GetVersionTextString());
		properties.Add("insert_id", GenerateIdentityID(evt));

		string json = Json.Serialize(properties);

		if (m_apiKey != string.Empty && m_device_id != string.Empty)
		{
			string url = k_url + "?api_key=" + m_apiKey + "&event=" + WWW.EscapeURL(json);
			m_eventQueue.Enqueue(url);
		}
		else
		{
			// We are waiting for an API Key and Device ID to be set
			m_waitingForApiKeyQueue.Enqueue(WWW.EscapeURL(json));
		}
	}

	/// <summary>
	/// Joins device id, event name and the UTC time to the second in sortable form, so one event
	/// logged twice by a device within one second gets the same id.
	/// </summary>
	private string GenerateIdentityID(string evt)
	{
		string res = m_device_id + "_" + evt;
		res = res + "_" + DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture);
		return res;
	}

	/// <summary>
	/// iteration counts attempts: calls 1 to 5 send, and a sixth only logs. On 500, 502, 503 or 504
	/// it starts the next attempt immediately and exits without clearing m_bIsWaiting, so Update
	/// waits for the whole retry chain.
	/// </summary>
	private IEnumerator send(string outString, int iteration)
	{
		m_bIsWaiting = true;
		if (iteration > 5)
		{
			Debug.LogError("Failed to send message to Amplitude servers after 5 attempts!");
			m_bIsWaiting = false;
			yield break;
		}

		using (UnityWebRequest webOut = UnityWebRequest.Get(outString))
		{
			yield return webOut.SendWebRequest();

			if (webOut.responseCode == 500 || webOut.responseCode == 502 || webOut.responseCode == 503 || webOut.responseCode == 504)
			{
				// We'll retry
				StartCoroutine(send(outString, iteration + 1));
				yield break;
			}
			else if (webOut.responseCode != 200)
			{
				// Any other non-200 code is logged and the event dropped without retry.
				Debug.LogWarning("Error sending data to Amplitude service. Response code: " + webOut.responseCode);
			}
			else
			{
				Debug.Log("Amplitude send OK");
			}
		}

		m_bIsWaiting = false;
	}
}
