using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lobby's list of online games: one slot per game of the server's list, showing either the
/// completed games or the others.
/// </summary>
public class UIC_OnlineGameList : MonoBehaviour
{
	[SerializeField]
	private UIP_GameSlot m_GameSlotPrefab;
	[SerializeField]
	private Transform m_Content;

	private List<UIP_GameSlot> m_GameSlots = new List<UIP_GameSlot>();

	public void Initialize(Network network, Action<UIP_GameSlot, UIP_GameSlot.ClickEventType> clickCallback, UI_OnlineLobby lobby)
	{
		Destroy();
		foreach (AscensionLib.OnlineGame game in network.GetGameList())
		{
			UIP_GameSlot slot = Instantiate(m_GameSlotPrefab, m_Content);
			slot.Setup(game, clickCallback);
			m_GameSlots.Add(slot);
		}
	}

	public void EnableGameList(bool bEnabled, bool bCompleted)
	{
		gameObject.SetActive(bEnabled);
		foreach (UIP_GameSlot slot in m_GameSlots)
		{
			slot.gameObject.SetActive(slot.IsCompleted() == bCompleted);
		}
	}

	public void RemoveGameSlotFromList(UIP_GameSlot slot)
	{
		m_GameSlots.Remove(slot);
		Destroy(slot.gameObject);
	}

	public void Destroy()
	{
		foreach (UIP_GameSlot slot in m_GameSlots)
		{
			Destroy(slot.gameObject);
		}
		m_GameSlots.Clear();
	}
}
