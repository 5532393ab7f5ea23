// Stand-in for the Steam client library's SteamApps. It answers unpaid: nothing is owned unless a
// test's own call marks it.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamApps
	{
		private static readonly HashSet<uint> s_Owned = new HashSet<uint>();
		private static bool s_Subscribed;

		public static bool BIsSubscribed()
		{
			return s_Subscribed;
		}

		public static bool BIsDlcInstalled(AppId_t appID)
		{
			return s_Owned.Contains(appID.m_AppId);
		}

		/// <summary>
		/// Stand-in only, for tests: marks the game (null) or a DLC app as owned.
		/// </summary>
		public static void MarkOwned(AppId_t? appID)
		{
			if (appID == null)
			{
				s_Subscribed = true;
			}
			else
			{
				s_Owned.Add(appID.Value.m_AppId);
			}
		}

		/// <summary>
		/// Stand-in only: back to owning nothing.
		/// </summary>
		public static void ClearOwned()
		{
			s_Owned.Clear();
			s_Subscribed = false;
		}
	}
}
