// Stand-in for the engine's UnityWebRequest: a real HTTP GET. The setting
// UNITY_STUB_URL_MAP="from-prefix=to-prefix" sends a URL starting with from-prefix to to-prefix.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public sealed class UnityWebRequest : IDisposable
	{
		/// <summary>
		/// Requests give up after ten seconds; Unity sets no timeout by default.
		/// </summary>
		private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private readonly string m_Url;

		private UnityWebRequest(string url)
		{
			m_Url = url;
		}

		public long responseCode { get; private set; }

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri);
		}

		public AsyncOperation SendWebRequest()
		{
			return new AsyncOperation { m_Task = Send() };
		}

		private async Task Send()
		{
			string url = m_Url;
			string map = Environment.GetEnvironmentVariable("UNITY_STUB_URL_MAP");
			int split = map?.IndexOf('=') ?? -1;
			if (split > 0 && url.StartsWith(map.Substring(0, split), StringComparison.Ordinal))
			{
				url = map.Substring(split + 1) + url.Substring(split);
			}
			try
			{
				using (HttpResponseMessage response = await s_Client.GetAsync(url))
				{
					responseCode = (long)response.StatusCode;
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
			{
				responseCode = 0;
			}
		}

		public void Dispose()
		{
		}
	}
}
