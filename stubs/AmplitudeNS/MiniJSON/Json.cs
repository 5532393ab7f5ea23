// Stand-in for the analytics SDK's MiniJSON writer, handed on to System.Text.Json: compact output,
// a quote inside a string written as \".
using System.Text.Encodings.Web;
using System.Text.Json;

namespace AmplitudeNS.MiniJSON
{
	public static class Json
	{
		private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static string Serialize(object obj)
		{
			return JsonSerializer.Serialize(obj, s_Options);
		}
	}
}
