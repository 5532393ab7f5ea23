/*
 * Base for screens that receive Network.s_OnNetworkEvent only while enabled: it subscribes in
 * OnEnable and unsubscribes in OnDisable. Subclasses supply NetworkStart and NetworkOnDestroy.
 * They may set m_bIgnoreNetworkEvents to mute events, and the next enable clears it.
 */
using UnityEngine;

/// <summary>
/// A screen that listens to the game server while it is enabled.
/// </summary>
public abstract class UI_NetworkBase : MonoBehaviour
{
	/// <summary>
	/// Shared by every screen and refreshed whenever the server reports a profile update for
	/// m_localUserID.
	/// </summary>
	public static PlayerProfile m_localPlayerProfile;
	public static int m_localUserID;

	protected bool m_bIgnoreNetworkEvents;

	private void OnEnable()
	{
		m_bIgnoreNetworkEvents = false;
		Network.s_OnNetworkEvent += OnNetworkEvent;
	}

	private void OnDisable()
	{
		Network.s_OnNetworkEvent -= OnNetworkEvent;
	}

	private void Start()
	{
		NetworkStart();
	}

	private void OnDestroy()
	{
		NetworkOnDestroy();
	}

	private void OnNetworkEvent(NetworkEvent.EventType eventType, int eventData)
	{
		if (!m_bIgnoreNetworkEvents)
		{
			NetworkEventCallback(eventType, eventData);
		}
	}

	protected abstract void NetworkStart();

	protected abstract void NetworkOnDestroy();

	protected virtual void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
	{
		if (eventType == NetworkEvent.EventType.Event_UpdatedPlayerProfile && eventData == m_localUserID)
		{
			m_localPlayerProfile = AscensionLib.GetPlayerProfile(eventData);
		}
		else if (eventType == NetworkEvent.EventType.Event_ConnectedToServer)
		{
			SendMessage("OnEnterMenu", null);
		}
	}

	protected void TryNetworkReconnect()
	{
		Network.m_Network.Connect();
	}

	protected void RequestLocalPlayerProfile()
	{
		AscensionLib.NetworkRequestPlayerProfile(m_localUserID);
	}
}
