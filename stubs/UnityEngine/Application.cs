// Stand-in for the engine's Application; its folders and reachability are settable for runs.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string streamingAssetsPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");

		public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();

		public static string version { get; set; } = "1.0";

		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
	}
}
