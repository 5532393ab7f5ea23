// Stand-in for the Steam client library's SteamUtils.
namespace Steamworks
{
	public static class SteamUtils
	{
		public static bool IsOverlayEnabled()
		{
			return true;
		}
	}
}
