// Stand-in for the engine's WWW; only its URL escaping (form encoding) is used.
using System.Net;

namespace UnityEngine
{
	public static class WWW
	{
		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}
