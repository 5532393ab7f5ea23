using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The client of the game server: it connects, lists the player's online games and hands the
/// server's events to the screens listening.
/// </summary>
public class Network : MonoBehaviour
{
	public static Network m_Network;

	public static event Action<NetworkEvent.EventType, int> s_OnNetworkEvent;

	public bool m_bConnectedToServer;

	private void Awake()
	{
		m_Network = this;
	}

	private void Update()
	{
		int eventType;
		int eventData;
		while (AscensionLib.GetNextNetworkEvent(out eventType, out eventData))
		{
			if (eventType == (int)NetworkEvent.EventType.Event_ConnectedToServer)
			{
				m_bConnectedToServer = true;
			}
			s_OnNetworkEvent?.Invoke((NetworkEvent.EventType)eventType, eventData);
		}
	}

	public void Connect()
	{
		UI_NetworkBase.m_localUserID = AscensionLib.NetworkConnect();
	}

	/// <summary>
	/// Tells the library to stop watching the game it last opened.
	/// </summary>
	public static void ClearMonitorGame()
	{
		AscensionLib.NetworkClearMonitorGame();
	}

	public List<AscensionLib.OnlineGame> GetGameList()
	{
		return AscensionLib.NetworkGetGameList();
	}
}
