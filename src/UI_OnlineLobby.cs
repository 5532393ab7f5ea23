/*
 * Runs the online lobby screen. On entry it checks the server connection and reconnects if it is
 * down. Otherwise it fills the game list with HandleClickOnSlot as the slot callback, shows or
 * requests the local profile, and selects the active list. Slot clicks are first checked against
 * the card sets and promo packs the player owns. They then either act at once or open a confirm
 * popup. The click type and slot are stored so OnConfirmButtonPressed can finish the action, and
 * m_bEnterFromPopup makes the next OnEnterMenu skip re-initialising after that popup.
 */
using System;
using System.Collections;
using RentaBex.CrossPromo.Plugin.Manager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_OnlineLobby : UI_NetworkBase
{
	public UIC_OnlineGameList m_onlineGameList;

	public TextMeshProUGUI m_userNameLabel;

	public TextMeshProUGUI m_userRatingLabel;

	public Avatar_UI m_userAvatar;

	public Toggle m_Toggle_ActiveGameList_Deprecated;

	public Toggle m_Toggle_CompletedGameList_Deprecated;

	public Button m_Button_ActiveGameList;

	public Button m_Button_CompletedGameList;

	public TextMeshProUGUI m_ActiveListText;

	public AudioSource m_selectSlotAudio;

	public AudioSource m_toggleAudio;

	public UI_OnlineJoinViewGame m_joinGameScreen;

	/// <summary>
	/// Raised while OnEnterMenu sets the toggles from code, so OnToggleButtonPressed returns
	/// without switching lists if those changes call it.
	/// </summary>
	private bool m_bIgnoreToggles;

	/// <summary>
	/// Set just before the confirm popup is pushed and cleared by the next OnEnterMenu, which then
	/// keeps the current list and state.
	/// </summary>
	private bool m_bEnterFromPopup;

	/// <summary>
	/// True while the completed list is shown; it makes a resumed game count as completed even when
	/// its honor adjustment is zero.
	/// </summary>
	private bool m_bLoadingIntoCompletedGame;

	/// <summary>
	/// Remembered from the last slot click so OnConfirmButtonPressed knows which action the popup
	/// answer applies to.
	/// </summary>
	private UIP_GameSlot.ClickEventType m_lastGameSlotClickEvent;

	private UIP_GameSlot m_lastGameSlotSelected;

	public void OnEnterMenu()
	{
		// Coming back from the confirm popup leaves the list, profile and toggles exactly as they
		// were.
		if (m_bEnterFromPopup)
		{
			m_bEnterFromPopup = false;
		}
		else
		{
			// With no server connection the list is not initialised at all; only a reconnect is
			// attempted.
			if (!Network.m_Network.m_bConnectedToServer)
			{
				TryNetworkReconnect();
				return;
			}
			m_onlineGameList.Initialize(Network.m_Network, HandleClickOnSlot, this);
			Network.ClearMonitorGame();
			// The cached profile is shown only if it belongs to the current user; otherwise a
			// fresh one is requested and shown later by NetworkEventCallback.
			if (UI_NetworkBase.m_localPlayerProfile.userID == UI_NetworkBase.m_localUserID)
			{
				DisplayLocalPlayerProfile(UI_NetworkBase.m_localPlayerProfile.userID == UI_NetworkBase.m_localUserID);
			}
			else
			{
				RequestLocalPlayerProfile();
			}
			// Without this guard, setting isOn below could route through OnToggleButtonPressed
			// during setup.
			m_bIgnoreToggles = true;
			if (m_Toggle_ActiveGameList_Deprecated != null)
			{
				m_Toggle_ActiveGameList_Deprecated.isOn = true;
			}
			if (m_Toggle_CompletedGameList_Deprecated != null)
			{
				m_Toggle_CompletedGameList_Deprecated.isOn = false;
			}
			m_bIgnoreToggles = false;
			EnableActiveGameList();
		}
	}

	public void OnExitMenu(bool bUnderPopup)
	{
		// When a popup only covers the lobby, coroutines and the list are kept so returning needs
		// no rebuild.
		if (!bUnderPopup)
		{
			StopAllCoroutines();
			m_onlineGameList.Destroy();
		}
	}

	public void OnConfirmButtonPressed(bool bConfirm)
	{
		// The delete-mode highlight is cleared for both answers, so this needs a slot stored by
		// HandleClickOnSlot first.
		m_lastGameSlotSelected.TurnOnDeleteMode(bActive: false);
		if (!bConfirm)
		{
			return;
		}
		switch (m_lastGameSlotClickEvent)
		{
		case UIP_GameSlot.ClickEventType.Evt_Click_NetworkLaunchGame:
			AscensionLib.NetworkLaunchGame(m_lastGameSlotSelected.GetNetworkGameID());
			break;
		case UIP_GameSlot.ClickEventType.Evt_Click_NetworkAcceptInvite:
			AscensionLib.NetworkAcceptGameInvite(m_lastGameSlotSelected.GetNetworkGameID());
			break;
		case UIP_GameSlot.ClickEventType.Evt_Click_NetworkResumeGame:
		{
			ShortSaveStruct gameSlotData = m_lastGameSlotSelected.GetGameSlotData();
			// Session ids prefix the game id, e.g. game 42 gives "Asc_42".
			string gameSessionId = "Asc_" + m_lastGameSlotSelected.GetNetworkGameID();
			string flags = AnalyticsManager.GenerateAnalyticsStringFromFlags(gameSlotData.setFlags, gameSlotData.promoFlags);
			AnalyticsManager.instance.StartGameEvent(gameSessionId, m_lastGameSlotSelected.GetNumPlayers(), 0, "online_resume_game", isOnline: true, "online", flags, string.Empty);
			AscensionLib.NetworkResumeGame((int)m_lastGameSlotSelected.GetNetworkGameID());
			AnalyticsManager.instance.SetCurrentScreen("InGame", "OnlineLobby_ResumeGame");
			// A nonzero starting honor adjustment or the completed list being shown marks the game
			// as completed.
			AscensionGame.s_loadingIntoCompletedGame = gameSlotData.startingHonorAdjustment != 0 || m_bLoadingIntoCompletedGame;
			ScreenManager.instance.LoadIntoGameScreen(m_lastGameSlotSelected.GetGameSlotData().roundNumber);
			break;
		}
		// Both delete kinds use the same server call and then drop the slot from the local list.
		case UIP_GameSlot.ClickEventType.Evt_Click_NetworkDeleteGame:
		case UIP_GameSlot.ClickEventType.Evt_Click_NetworkDeleteMatchmakingGame:
			AscensionLib.NetworkDeleteGame(m_lastGameSlotSelected.GetNetworkGameID());
			m_onlineGameList.RemoveGameSlotFromList(m_lastGameSlotSelected);
			break;
		case UIP_GameSlot.ClickEventType.Evt_Click_NetworkForfeitGame:
			AscensionLib.NetworkForfeitGame(m_lastGameSlotSelected.GetNetworkGameID(), bLastPlayer: false);
			m_onlineGameList.RemoveGameSlotFromList(m_lastGameSlotSelected);
			break;
		case UIP_GameSlot.ClickEventType.Evt_Click_NetworkForfeitGameLastPlayer:
			AscensionLib.NetworkForfeitGame(m_lastGameSlotSelected.GetNetworkGameID(), bLastPlayer: true);
			m_onlineGameList.RemoveGameSlotFromList(m_lastGameSlotSelected);
			break;
		case UIP_GameSlot.ClickEventType.Evt_Click_NetworkWithdrawFromGame:
			AscensionLib.NetworkWithdrawFromGame(m_lastGameSlotSelected.GetNetworkGameID());
			m_onlineGameList.RemoveGameSlotFromList(m_lastGameSlotSelected);
			break;
		}
	}

	public void OnToggleButtonPressed()
	{
		if (!m_bIgnoreToggles)
		{
			// Acts only when exactly one toggle is on; both on or both off leaves the current list
			// in place.
			if (m_Toggle_ActiveGameList_Deprecated != null && m_Toggle_ActiveGameList_Deprecated.isOn && m_Toggle_CompletedGameList_Deprecated != null && !m_Toggle_CompletedGameList_Deprecated.isOn)
			{
				EnableActiveGameList();
			}
			else if (m_Toggle_ActiveGameList_Deprecated != null && !m_Toggle_ActiveGameList_Deprecated.isOn && m_Toggle_CompletedGameList_Deprecated != null && m_Toggle_CompletedGameList_Deprecated.isOn)
			{
				EnableCompletedGameList();
			}
		}
	}

	public void IgnoreNetworkEvents()
	{
		// The flag is set only while the lobby object is active; an inactive lobby is left
		// unchanged.
		if (gameObject.activeSelf)
		{
			m_bIgnoreNetworkEvents = true;
		}
	}

	public void EnableActiveGameList()
	{
		if (m_Button_ActiveGameList != null)
		{
			// Only the button for the other list stays visible, so it acts as a switch.
			m_Button_ActiveGameList.gameObject.SetActive(false);
		}
		if (m_Button_CompletedGameList != null)
		{
			m_Button_CompletedGameList.gameObject.SetActive(true);
		}
		m_bLoadingIntoCompletedGame = false;
		if (m_onlineGameList != null)
		{
			m_onlineGameList.EnableGameList(bEnabled: true, bCompleted: false);
		}
		if (m_ActiveListText != null)
		{
			m_ActiveListText.text = "Active Games & Matchmaking Requests";
		}
	}

	public void EnableCompletedGameList()
	{
		if (m_Button_ActiveGameList != null)
		{
			m_Button_ActiveGameList.gameObject.SetActive(true);
		}
		if (m_Button_CompletedGameList != null)
		{
			m_Button_CompletedGameList.gameObject.SetActive(false);
		}
		m_bLoadingIntoCompletedGame = true;
		if (m_onlineGameList != null)
		{
			m_onlineGameList.EnableGameList(bEnabled: true, bCompleted: true);
		}
		if (m_ActiveListText != null)
		{
			m_ActiveListText.text = "Completed Games";
		}
	}

	/// <summary>
	/// Waits 60 seconds per loop. On the completed list the first wait is 90 seconds (60 + 30), and
	/// every later wait is 60.
	/// </summary>
	private IEnumerator CheckForNewChat(bool bIsCompleteList)
	{
		bool bIsFirstLoop = true;
		while (true)
		{
			int wait = 60 + ((bIsCompleteList && bIsFirstLoop) ? 30 : 0);
			yield return new WaitForSeconds(wait);
			bIsFirstLoop = false;
		}
	}

	protected override void NetworkStart()
	{
	}

	protected override void NetworkOnDestroy()
	{
	}

	private void HandleClickOnSlot(UIP_GameSlot slot, UIP_GameSlot.ClickEventType evt)
	{
		// Without the IAP manager or its wrapper, the click is dropped silently and the last click
		// is not recorded.
		GameObject iapManager = GameObject.FindGameObjectWithTag("IAP Manager");
		if (iapManager == null)
		{
			return;
		}
		InAppPurchaseWrapper iapWrapper = iapManager.GetComponent<InAppPurchaseWrapper>();
		if (iapWrapper == null)
		{
			return;
		}
		ShortSaveStruct gameSlotData = slot.GetGameSlotData();
		uint setFlags = gameSlotData.setFlags;
		uint promoFlags = gameSlotData.promoFlags;
		// Every flag bit of the game must be owned. For example, set flags 0b0110 with available
		// 0b0100 give 0b0100 ≠ 0b0110, so the store opens instead.
		if ((setFlags & iapWrapper.GetAvailableCardSetFlags()) != setFlags || (promoFlags & iapWrapper.GetAvailablePromoPackFlags()) != promoFlags)
		{
			ScreenManager.instance.PushScene("InAppMenu", "OnlineLobby_InAppMenu");
			return;
		}
		string text = string.Empty;
		// Uses the same completed-game rule as OnConfirmButtonPressed.
		bool bCompletedGame = gameSlotData.startingHonorAdjustment != 0 || m_bLoadingIntoCompletedGame;
		bool localPlayerForfeited = slot.GetLocalPlayerForfeited();
		// Popups use two buttons unless a case switches to the single-button notice.
		bool bDoubleButton = true;
		switch (evt)
		{
		case UIP_GameSlot.ClickEventType.Evt_Click_NetworkLaunchGame:
			if (m_selectSlotAudio != null)
			{
				m_selectSlotAudio.Play();
			}
			if (m_joinGameScreen != null)
			{
				m_joinGameScreen.SetGameData(slot.GetGameSlotData(), false, true);
				ScreenManager.instance.PushScene("Join/View Game", "OnlineLobby_GameDetails");
			}
			else
			{
				// Without a join screen the game launches straight away, with no confirmation.
				AscensionLib.NetworkLaunchGame(slot.GetNetworkGameID());
			}
			break;
		case UIP_GameSlot.ClickEventType.Evt_Click_NetworkAcceptInvite:
			if (m_selectSlotAudio != null)
			{
				m_selectSlotAudio.Play();
			}
			if (m_joinGameScreen != null)
			{
				m_joinGameScreen.SetGameData(slot.GetGameSlotData(), bJoin: true);
				ScreenManager.instance.PushScene("Join/View Game", "OnlineLobby_GameDetails");
			}
			else
			{
				// Without a join screen the invite is confirmed via the popup, and
				// OnConfirmButtonPressed then accepts it.
				text = "Do you want to accept the game invite?";
			}
			break;
		case UIP_GameSlot.ClickEventType.Evt_Click_NetworkResumeGame:
			// A forfeited completed game shows a single-button notice instead of loading.
			if (localPlayerForfeited && bCompletedGame)
			{
				text = "You have forfeited this game.";
				bDoubleButton = false;
			}
			else
			{
				// Same analytics, resume and load sequence as the resume case in
				// OnConfirmButtonPressed.
				string gameSessionId = "Asc_" + slot.GetNetworkGameID();
				string flags = AnalyticsManager.GenerateAnalyticsStringFromFlags(gameSlotData.setFlags, gameSlotData.promoFlags);
				AnalyticsManager.instance.StartGameEvent(gameSessionId, slot.GetNumPlayers(), 0, "online_resume_game", isOnline: true, "online", flags, string.Empty);
				AscensionLib.NetworkResumeGame((int)slot.GetNetworkGameID());
				AnalyticsManager.instance.SetCurrentScreen("InGame", "OnlineLobby_ResumeGame");
				AscensionGame.s_loadingIntoCompletedGame = bCompletedGame;
				ScreenManager.instance.LoadIntoGameScreen(slot.GetGameSlotData().roundNumber);
			}
			break;
		case UIP_GameSlot.ClickEventType.Evt_Click_NetworkDeleteGame:
			if (m_selectSlotAudio != null)
			{
				m_selectSlotAudio.Play();
			}
			text = "Do you want to delete this game?";
			// The slot stays highlighted until OnConfirmButtonPressed clears it.
			slot.TurnOnDeleteMode(bActive: true);
			break;
		case UIP_GameSlot.ClickEventType.Evt_Click_NetworkForfeitGame:
			if (m_selectSlotAudio != null)
			{
				m_selectSlotAudio.Play();
			}
			text = "Are you sure you want to forfeit this game?";
			slot.TurnOnDeleteMode(bActive: true);
			break;
		case UIP_GameSlot.ClickEventType.Evt_Click_NetworkForfeitGameLastPlayer:
			if (m_selectSlotAudio != null)
			{
				m_selectSlotAudio.Play();
			}
			text = "All opponents have forfeited.\nYou win!";
			slot.TurnOnDeleteMode(bActive: true);
			break;
		case UIP_GameSlot.ClickEventType.Evt_Click_NetworkWithdrawFromGame:
			if (m_selectSlotAudio != null)
			{
				m_selectSlotAudio.Play();
			}
			text = "Are you sure you want\nto withdraw from\nthis game?";
			slot.TurnOnDeleteMode(bActive: true);
			break;
		case UIP_GameSlot.ClickEventType.Evt_Click_NetworkDeleteMatchmakingGame:
			if (m_selectSlotAudio != null)
			{
				m_selectSlotAudio.Play();
			}
			text = "Are you sure you want to delete this Quick Match request?";
			slot.TurnOnDeleteMode(bActive: true);
			break;
		default:
			if (m_selectSlotAudio != null)
			{
				m_selectSlotAudio.Play();
			}
			if (m_joinGameScreen != null)
			{
				m_joinGameScreen.SetGameData(slot.GetGameSlotData());
				ScreenManager.instance.PushScene("Join/View Game");
			}
			break;
		}
		// Empty text means the click was already handled, so no popup opens.
		if (text != string.Empty)
		{
			GameObject scene = ScreenManager.instance.GetScene("ConfirmPopup");
			if (scene != null)
			{
				UI_ConfirmPopup confirmPopup = scene.GetComponent<UI_ConfirmPopup>();
				if (confirmPopup != null)
				{
					// Set before pushing so the OnEnterMenu call after the popup closes keeps the
					// lobby as it is.
					m_bEnterFromPopup = true;
					confirmPopup.Setup(OnConfirmButtonPressed, text, bDoubleButton ? UI_ConfirmPopup.ButtonFormat.Double : UI_ConfirmPopup.ButtonFormat.Single);
					ScreenManager.instance.PushScene("ConfirmPopup");
				}
			}
		}
		// Recorded for every event that reaches the switch, including ones that opened no popup.
		m_lastGameSlotClickEvent = evt;
		m_lastGameSlotSelected = slot;
	}

	protected override void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
	{
		// The base class handles the event first.
		base.NetworkEventCallback(eventType, eventData);
		// Only updates to the local user's profile refresh the header.
		if (eventType == NetworkEvent.EventType.Event_UpdatedPlayerProfile && eventData == UI_NetworkBase.m_localUserID)
		{
			DisplayLocalPlayerProfile(bVisible: true);
		}
	}

	private void Update()
	{
	}

	private void DisplayLocalPlayerProfile(bool bVisible)
	{
		// If any of the three widgets is unassigned, nothing changes and no profile request is
		// made.
		if (m_userAvatar != null && m_userNameLabel != null && m_userRatingLabel != null)
		{
			m_userAvatar.enabled = bVisible;
			m_userNameLabel.enabled = bVisible;
			m_userRatingLabel.enabled = bVisible;
			if (bVisible)
			{
				m_userNameLabel.text = UI_NetworkBase.m_localPlayerProfile.displayName;
				m_userRatingLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameStats.userRating.ToString();
				m_userAvatar.SetAvatar(UI_NetworkBase.m_localPlayerProfile.userAvatar);
			}
			else
			{
				// Hiding also requests the profile again; its update event comes back through
				// NetworkEventCallback, which shows it.
				RequestLocalPlayerProfile();
			}
		}
	}
}
