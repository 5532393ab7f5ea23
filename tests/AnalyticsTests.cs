/*
 * Checks the analytics path end to end against a local HttpListener that plays the Amplitude
 * server. The constructor takes a free loopback port and starts the listener there. It maps the
 * Amplitude host to that port through an environment variable and starts Serve on a worker thread.
 * Serve decodes each request's event parameter into m_Events and answers with m_Status. Tests
 * drive AmplitudeWrapper or AnalyticsManager on the test thread, step frames and wait until
 * m_Events holds the expected count; Dispose stops the listener, which ends Serve, and clears the
 * mapping.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;
using RentaBex.CrossPromo.Plugin.Domain;
using RentaBex.CrossPromo.Plugin.Manager;
using UnityEngine;
using Xunit;

public class AnalyticsTests : EngineTest
{
	private readonly HttpListener m_Listener = new HttpListener();
	/// <summary>
	/// Serve fills this queue on its thread and the tests read it on theirs, hence a concurrent
	/// queue; entries keep the order in which requests arrived.
	/// </summary>
	private readonly ConcurrentQueue<JsonElement> m_Events = new ConcurrentQueue<JsonElement>();
	/// <summary>
	/// Every request gets this status, 200 unless a test changes it; volatile so that a change made
	/// by the test thread between frames is seen by Serve on its own thread.
	/// </summary>
	private volatile int m_Status = 200;

	public AnalyticsTests()
	{
		// Binding to port 0 lets the OS pick a free port; the probe is stopped straight away so
		// the HttpListener can take that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		m_Listener.Start();
		// The value maps the Amplitude host onto the local listener, so requests the game builds
		// for that host arrive in Serve.
		Environment.SetEnvironmentVariable("UNITY_STUB_URL_MAP", "https://api.amplitude.com=http://127.0.0.1:" + port);
		// GetContext blocks, so Serve runs on a pool thread while the test thread steps frames.
		Task.Run(Serve);
		new GameObject("Boot").AddComponent<VersionManager>();
	}

	private void Serve()
	{
		while (m_Listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				// Blocks until a request arrives; Stop in Dispose makes it throw, and the catch
				// below ends the loop.
				context = m_Listener.GetContext();
			}
			catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
			{
				return;
			}
			// An event under another key is not counted, so the test waiting for it fails.
			if (context.Request.QueryString["api_key"] == "key")
			{
				// The event parameter is JSON; Clone gives an element that stays valid apart from
				// the parsed JsonDocument.
				m_Events.Enqueue(JsonDocument.Parse(context.Request.QueryString["event"]).RootElement.Clone());
			}
			// Every request is answered, counted or not, so the sender never waits on an open
			// connection.
			context.Response.StatusCode = m_Status;
			context.Response.Close();
		}
	}

	public override void Dispose()
	{
		// Stopping the listener ends Serve; clearing the variable keeps later tests from being
		// sent here.
		m_Listener.Stop();
		Environment.SetEnvironmentVariable("UNITY_STUB_URL_MAP", null);
		base.Dispose();
	}

	private static string Property(JsonElement evt, string name)
	{
		// ToString gives a string's text and the raw JSON text of any other value, so numbers and
		// booleans compare as text.
		return evt.GetProperty("event_properties").GetProperty(name).ToString();
	}

	[Fact]
	public void EventsLoggedBeforeKeyAndDeviceAreSentInOrderOnceBothAreSet()
	{
		// Both events are logged before init and before any device ID; the test expects them held
		// and later sent in this order.
		AnalyticsObject_ShopStart shop = new AnalyticsObject_ShopStart(null) { SessionID = "s1", EntryPoint = "menu" };
		shop.Headers["platform"] = "linux";
		AmplitudeWrapper.Instance.logEvent(shop.MetricName, shop.Headers, shop.EventHeaders);
		AnalyticsObject_AppBoot boot = new AnalyticsObject_AppBoot(null) { BootMethod = "icon" };
		AmplitudeWrapper.Instance.logEvent(boot.MetricName, boot.Headers, boot.EventHeaders);
		// With the key set but no device ID, five frames pass and nothing is sent.
		AmplitudeWrapper.Instance.init("key");
		Frames(5);
		Assert.Empty(m_Events);

		AmplitudeWrapper.Instance.SetDeviceID("dev");
		// Setting the device ID releases both held events.
		FramesUntil(() => m_Events.Count == 2);

		JsonElement[] events = m_Events.ToArray();
		Assert.Equal("shop_start", events[0].GetProperty("event_type").GetString());
		Assert.Equal("s1", Property(events[0], "shop_session_id"));
		Assert.Equal("menu", Property(events[0], "entry_point"));
		Assert.Equal("linux", events[0].GetProperty("platform").GetString());
		// A platform set in Headers lands at the top level of the event and not among its event
		// properties.
		Assert.False(events[0].GetProperty("event_properties").TryGetProperty("platform", out _));
		Assert.Equal("app_boot", events[1].GetProperty("event_type").GetString());
		Assert.Equal("icon", Property(events[1], "launch_method"));
	}

	[Fact]
	public void ServerErrorsAreRetriedFiveAttemptsInAllAndOtherErrorsNot()
	{
		AmplitudeWrapper.Instance.init("key");
		AmplitudeWrapper.Instance.SetDeviceID("dev");
		// With 503, one event is expected to make five requests in all; waiting for m_bIsWaiting
		// to clear lets any further retry run before the count is checked.
		m_Status = 503;
		AmplitudeWrapper.Instance.logEvent("first", null, new System.Collections.Generic.List<string>());
		FramesUntil(() => m_Events.Count == 5);
		FramesUntil(() => !Field<bool>(AmplitudeWrapper.Instance, "m_bIsWaiting"));
		Assert.Equal(5, m_Events.Count);

		// A 400 gets one request and no retry; the extra five frames give a retry room to show if
		// one came.
		m_Status = 400;
		AmplitudeWrapper.Instance.logEvent("second", null, new System.Collections.Generic.List<string>());
		FramesUntil(() => m_Events.Count == 6);
		FramesUntil(() => !Field<bool>(AmplitudeWrapper.Instance, "m_bIsWaiting"));
		Frames(5);
		Assert.Equal(6, m_Events.Count);
	}

	[Fact]
	public void NothingIsSentWhileTheInternetIsNotReachable()
	{
		AmplitudeWrapper.Instance.init("key");
		AmplitudeWrapper.Instance.SetDeviceID("dev");
		// While unreachable, twenty frames pass with nothing sent; switching to a reachable state
		// sends the held event.
		Application.internetReachability = NetworkReachability.NotReachable;
		AmplitudeWrapper.Instance.logEvent("offline", null, new System.Collections.Generic.List<string>());
		Frames(20);
		Assert.Empty(m_Events);

		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		FramesUntil(() => m_Events.Count == 1);
	}

	[Fact]
	public void UserPropertyArrivesAsObjectWithTheLateDeviceIdSplicedIn()
	{
		AmplitudeWrapper.Instance.init("key");
		// The property is set before a device ID exists; the identify event that goes out once it
		// is set carries "dev".
		AmplitudeWrapper.Instance.setUserProperty("level", 4);
		Frames(3);
		AmplitudeWrapper.Instance.SetDeviceID("dev");
		FramesUntil(() => m_Events.Count == 1);

		m_Events.TryPeek(out JsonElement identify);
		Assert.Equal("$identify", identify.GetProperty("event_type").GetString());
		Assert.Equal("dev", identify.GetProperty("device_id").GetString());
		// GetString means the number 4 arrives as the JSON string "4".
		Assert.Equal("4", identify.GetProperty("user_properties").GetProperty("$set").GetProperty("level").GetString());
	}

	[Fact]
	public void StartGameSendsTheOwnedPackagesAsDlcActive()
	{
		GameObject manager = new GameObject("Analytics");
		// The object stays inactive while the private key is set, so the key is in place before
		// the component's activation code runs.
		manager.SetActive(false);
		PlayerLoop.SetField(manager.AddComponent<AnalyticsManager>(), "m_ApiKey", "key");
		manager.SetActive(true);
		Frames(1);

		// The test expects these two flag words to give the four package names below, joined by
		// commas.
		string flags = AnalyticsManager.GenerateAnalyticsStringFromFlags(0x809, 0x2);
		AnalyticsManager.instance.StartGameEvent("Asc_7", 2, 0, "online_resume_game", true, "online", flags, string.Empty);
		FramesUntil(() => m_Events.Count == 1);

		m_Events.TryPeek(out JsonElement start);
		Assert.Equal("start_game", start.GetProperty("event_type").GetString());
		Assert.Equal("ascension.rotf,ascension.rov,ascension.deli,ascension.promo2", Property(start, "dlc_active"));
		Assert.Equal("Asc_7", Property(start, "match_session_id"));
		// The bool is sent as its .NET text, "True".
		Assert.Equal("True", Property(start, "is_online"));
	}
}
