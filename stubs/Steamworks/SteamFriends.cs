// Stand-in for the Steam client library's SteamFriends: a store page asked for is recorded and logged.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamFriends
	{
		/// <summary>
		/// Stand-in only: the store pages asked for, in order.
		/// </summary>
		public static readonly List<AppId_t> s_StorePagesOpened = new List<AppId_t>();

		public static void ActivateGameOverlayToStore(AppId_t nAppID, EOverlayToStoreFlag eFlag)
		{
			s_StorePagesOpened.Add(nAppID);
			UnityEngine.Debug.Log("Steam overlay: store page of app " + nAppID.m_AppId);
		}
	}
}
