// Stand-in for the analytics service's HTTP API: a loopback server (port from its argument)
// answering GET /httpapi?api_key=...&event=... with 200 and one console line per event when the
// key is there and the event is JSON, 400 otherwise.
using System;
using System.Net;
using System.Text.Json;

public static class Program
{
	public static int Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8787;
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("analytics stand-in listening on 127.0.0.1:" + port);
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			context.Response.StatusCode = Answer(context.Request);
			context.Response.Close();
		}
	}

	private static int Answer(HttpListenerRequest request)
	{
		string key = request.QueryString["api_key"];
		string evt = request.QueryString["event"];
		if (request.HttpMethod != "GET" || request.Url.AbsolutePath != "/httpapi" || string.IsNullOrEmpty(key) || evt == null)
		{
			return 400;
		}
		try
		{
			using (JsonDocument document = JsonDocument.Parse(evt))
			{
				JsonElement type;
				string eventType = document.RootElement.TryGetProperty("event_type", out type) ? type.ToString() : "?";
				Console.WriteLine("analytics event " + eventType + ": " + evt);
				Console.Out.Flush();
			}
			return 200;
		}
		catch (JsonException)
		{
			return 400;
		}
	}
}
