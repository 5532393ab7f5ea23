// Stand-in for the Steam client library's SteamAPI. The stand-in client is always there; no user
// is signed in to a store, so nothing is owned (see SteamApps).
namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool Init()
		{
			UnityEngine.Debug.Log("SteamAPI: initialized (stand-in client)");
			return true;
		}

		public static void RunCallbacks()
		{
		}

		public static void Shutdown()
		{
		}
	}
}
