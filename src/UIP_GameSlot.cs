/*
 * Shows one online game from the server's list and turns presses on it into click events for the
 * lobby. Setup must run before anything else, because it stores the game and the callback that
 * every other method reads, names the object by game id and fills the label. The slot press and
 * the delete press each map the game's state at the moment of the press to one ClickEventType.
 * They pass that type, with the slot itself, to the callback.
 */
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// One online game in the lobby's list. The slot itself and its delete button report a click of
/// the kind the game's state calls for.
/// </summary>
public class UIP_GameSlot : MonoBehaviour
{
	public enum ClickEventType
	{
		Evt_Click_NetworkViewGame,
		Evt_Click_NetworkLaunchGame,
		Evt_Click_NetworkAcceptInvite,
		Evt_Click_NetworkResumeGame,
		Evt_Click_NetworkDeleteGame,
		Evt_Click_NetworkForfeitGame,
		Evt_Click_NetworkForfeitGameLastPlayer,
		Evt_Click_NetworkWithdrawFromGame,
		Evt_Click_NetworkDeleteMatchmakingGame
	}

	[SerializeField]
	private TextMeshProUGUI m_GameText;
	[SerializeField]
	private GameObject m_DeleteHighlight;

	private AscensionLib.OnlineGame m_Game;
	private Action<UIP_GameSlot, ClickEventType> m_ClickCallback;

	public void Setup(AscensionLib.OnlineGame game, Action<UIP_GameSlot, ClickEventType> clickCallback)
	{
		m_Game = game;
		m_ClickCallback = clickCallback;
		name = "GameSlot " + game.gameID;
		if (m_GameText != null)
		{
			m_GameText.text = "Game " + game.gameID + ": " + game.state + ", round " + game.saveData.roundNumber;
		}
		// Each slot starts with its delete highlight off.
		TurnOnDeleteMode(false);
	}

	public uint GetNetworkGameID() { return m_Game.gameID; }

	public ShortSaveStruct GetGameSlotData() { return m_Game.saveData; }

	public int GetNumPlayers() { return m_Game.numPlayers; }

	public bool GetLocalPlayerForfeited() { return m_Game.localPlayerForfeited; }

	public bool IsCompleted() { return m_Game.state == AscensionLib.OnlineGameState.Completed; }

	public void TurnOnDeleteMode(bool bActive)
	{
		if (m_DeleteHighlight != null)
		{
			m_DeleteHighlight.SetActive(bActive);
		}
	}

	public void OnSlotButtonPress()
	{
		// Invited accepts, WaitingToLaunch launches and a quick-match request is only viewed.
		// InProgress and Completed both fall through to resume.
		switch (m_Game.state)
		{
		case AscensionLib.OnlineGameState.Invited:
			m_ClickCallback(this, ClickEventType.Evt_Click_NetworkAcceptInvite);
			break;
		case AscensionLib.OnlineGameState.WaitingToLaunch:
			m_ClickCallback(this, ClickEventType.Evt_Click_NetworkLaunchGame);
			break;
		case AscensionLib.OnlineGameState.QuickMatchRequest:
			m_ClickCallback(this, ClickEventType.Evt_Click_NetworkViewGame);
			break;
		default:
			m_ClickCallback(this, ClickEventType.Evt_Click_NetworkResumeGame);
			break;
		}
	}

	public void OnDeleteButtonPress()
	{
		// Completed games are deleted and in-progress ones forfeited, using the last-player kind
		// when allOpponentsForfeited is set. A quick-match request is cancelled as a matchmaking
		// game, and Invited or WaitingToLaunch fall through to withdraw.
		switch (m_Game.state)
		{
		case AscensionLib.OnlineGameState.Completed:
			m_ClickCallback(this, ClickEventType.Evt_Click_NetworkDeleteGame);
			break;
		case AscensionLib.OnlineGameState.InProgress:
			m_ClickCallback(this, m_Game.allOpponentsForfeited ? ClickEventType.Evt_Click_NetworkForfeitGameLastPlayer : ClickEventType.Evt_Click_NetworkForfeitGame);
			break;
		case AscensionLib.OnlineGameState.QuickMatchRequest:
			m_ClickCallback(this, ClickEventType.Evt_Click_NetworkDeleteMatchmakingGame);
			break;
		default:
			m_ClickCallback(this, ClickEventType.Evt_Click_NetworkWithdrawFromGame);
			break;
		}
	}
}
