/*
 * Checks UI_OnlineLobby with all scenes built: which game slots show in the active and completed
 * lists, and what each slot's buttons do. AddGame puts an OnlineGame into
 * AscensionLib.s_OnlineGames. EnterLobby then adds the local profile, builds the scenes and, when
 * asked, marks the network connected for user 1. Slot finds a slot by game ID, inactive ones
 * included. The popup helpers read the shared ConfirmPopup scene, whose answer decides what
 * reaches AscensionLib.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Xunit;

public class LobbyTests : EngineTest
{
	private UI_OnlineLobby m_Lobby;

	private static AscensionLib.OnlineGame AddGame(uint id, AscensionLib.OnlineGameState state, uint setFlags = 0)
	{
		// Every game has two players and reaches round 5; only the ID, state and set flags vary.
		AscensionLib.OnlineGame game = new AscensionLib.OnlineGame { gameID = id, state = state, numPlayers = 2 };
		game.saveData.setFlags = setFlags;
		game.saveData.roundNumber = 5;
		AscensionLib.s_OnlineGames.Add(game);
		return game;
	}

	private void EnterLobby(bool bConnected)
	{
		AscensionLib.AddPlayerProfile(new PlayerProfile { userID = 1, displayName = "Alice", userGameStats = new PlayerProfile.UserGameStats { userRating = 1500 } });
		// The scenes are built after the games and profile exist; three frames let the lobby fill
		// its list.
		Scenes.BuildAll("key");
		m_Lobby = ScreenManager.instance.GetScene("OnlineLobby").GetComponent<UI_OnlineLobby>();
		if (bConnected)
		{
			Network.m_Network.m_bConnectedToServer = true;
			UI_NetworkBase.m_localUserID = 1;
		}
		Frames(3);
	}

	private UIP_GameSlot Slot(uint id)
	{
		// Array.Find returns null when no slot has the ID, which the removal checks rely on.
		return System.Array.Find(m_Lobby.m_onlineGameList.GetComponentsInChildren<UIP_GameSlot>(true), slot => slot.GetNetworkGameID() == id);
	}

	private static bool Shown(string scene)
	{
		return ScreenManager.instance.GetScene(scene).activeSelf;
	}

	private static UI_ConfirmPopup Popup()
	{
		return ScreenManager.instance.GetScene("ConfirmPopup").GetComponent<UI_ConfirmPopup>();
	}

	private static string PopupText()
	{
		return ScreenManager.instance.GetScene("ConfirmPopup").transform.GetChild(0).GetComponent<TextMeshProUGUI>().text;
	}

	private static bool DeleteMode(UIP_GameSlot slot)
	{
		// An active child 1 marks the slot as being in delete mode.
		return slot.transform.GetChild(1).gameObject.activeSelf;
	}

	[Fact]
	public void ConfirmedDeleteOfACompletedGameRemovesItAtTheServerAndInTheList()
	{
		AddGame(7, AscensionLib.OnlineGameState.InProgress);
		AddGame(8, AscensionLib.OnlineGameState.Completed);
		EnterLobby(bConnected: true);
		Assert.True(Slot(7).gameObject.activeSelf);
		// Completed game 8 has a slot, but the slot stays hidden while the active list shows.
		Assert.False(Slot(8).gameObject.activeSelf);
		UIP_GameSlot active = Slot(7);

		m_Lobby.EnableCompletedGameList();
		UIP_GameSlot completed = Slot(8);
		completed.OnDeleteButtonPress();
		Assert.True(Shown("ConfirmPopup"));
		Assert.Equal("Do you want to delete this game?", PopupText());
		Assert.True(DeleteMode(completed));

		Popup().OnConfirmButtonPress();
		Frames(1);
		Assert.False(Shown("ConfirmPopup"));
		Assert.True(Shown("OnlineLobby"));
		Assert.DoesNotContain(AscensionLib.s_OnlineGames, game => game.gameID == 8);
		// The deleted slot is destroyed, which Unity's == reports as null, while slot 7 is still
		// the same object, so the list was not rebuilt.
		Assert.True(completed == null);
		Assert.Same(active, Slot(7));
	}

	[Fact]
	public void ConfirmAnswersReachTheServerAndCancelLeavesTheGame()
	{
		AscensionLib.OnlineGame forfeit = AddGame(7, AscensionLib.OnlineGameState.InProgress);
		AscensionLib.OnlineGame won = AddGame(11, AscensionLib.OnlineGameState.InProgress);
		won.allOpponentsForfeited = true;
		AddGame(10, AscensionLib.OnlineGameState.QuickMatchRequest);
		EnterLobby(bConnected: true);

		Slot(7).OnDeleteButtonPress();
		Assert.Equal("Are you sure you want to forfeit this game?", PopupText());
		// Cancel leaves the game alone and takes the slot out of delete mode.
		Popup().OnCancelButtonPress();
		Assert.False(forfeit.localPlayerForfeited);
		Assert.False(DeleteMode(Slot(7)));

		Slot(7).OnDeleteButtonPress();
		Popup().OnConfirmButtonPress();
		Assert.True(forfeit.localPlayerForfeited);
		// Forfeiting while an opponent is still playing does not count as forfeiting as the last
		// player.
		Assert.False(forfeit.forfeitedAsLastPlayer);

		Slot(11).OnDeleteButtonPress();
		Assert.Equal("All opponents have forfeited.\nYou win!", PopupText());
		// When all opponents have forfeited, confirming marks forfeitedAsLastPlayer.
		Popup().OnConfirmButtonPress();
		Assert.True(won.forfeitedAsLastPlayer);

		Slot(10).OnDeleteButtonPress();
		Assert.Equal("Are you sure you want to delete this Quick Match request?", PopupText());
		Popup().OnConfirmButtonPress();
		// The request leaves the list at once, and its slot is gone after one frame.
		Assert.DoesNotContain(AscensionLib.s_OnlineGames, game => game.gameID == 10);
		Frames(1);
		Assert.Null(Slot(10));
	}

	[Fact]
	public void ClicksThatNeedNoConfirmation()
	{
		// The test runs offline, so analytics events stay queued for the check at the end.
		Application.internetReachability = NetworkReachability.NotReachable;
		AddGame(7, AscensionLib.OnlineGameState.InProgress);
		AscensionLib.OnlineGame forfeited = AddGame(12, AscensionLib.OnlineGameState.Completed);
		forfeited.localPlayerForfeited = true;
		AddGame(9, AscensionLib.OnlineGameState.WaitingToLaunch, setFlags: 1u << 11);
		EnterLobby(bConnected: true);

		// The test expects a waiting game with set-flag bit 11 to open InAppMenu when its slot is
		// pressed.
		Slot(9).OnSlotButtonPress();
		Assert.True(Shown("InAppMenu"));
		ScreenManager.instance.PopScene();

		m_Lobby.EnableCompletedGameList();
		Slot(12).OnSlotButtonPress();
		Assert.Equal("You have forfeited this game.", PopupText());
		// The popup's second button is hidden for this notice.
		Assert.False(ScreenManager.instance.GetScene("ConfirmPopup").transform.GetChild(1).gameObject.activeSelf);
		Popup().OnConfirmButtonPress();
		Assert.True(Shown("InGame"));
		Assert.False(Shown("OnlineLobby"));
		// Confirming the notice loads the completed game into InGame and monitors game 12.
		Assert.True(AscensionGame.s_loadingIntoCompletedGame);
		Assert.Equal(12, AscensionLib.MonitoredGameID);

		ScreenManager.instance.PushScene("OnlineLobby");
		Slot(7).OnSlotButtonPress();
		Assert.True(Shown("InGame"));
		Assert.False(Shown("OnlineLobby"));
		Assert.False(AscensionGame.s_loadingIntoCompletedGame);
		Assert.Equal(7, AscensionLib.MonitoredGameID);
		// While offline, both start_game events stay in m_eventQueue as URL-encoded request URLs,
		// so each is decoded before the check.
		Queue<string> sent = Field<Queue<string>>(AmplitudeWrapper.Instance, "m_eventQueue");
		Assert.Equal(2, sent.Count);
		Assert.All(sent, url => Assert.Contains("\"event_type\":\"start_game\"", System.Net.WebUtility.UrlDecode(url)));
	}

	[Fact]
	public void TheListButtonsSwitchBetweenActiveAndCompleted()
	{
		EnterLobby(bConnected: true);
		m_Lobby.EnableCompletedGameList();
		Assert.True(m_Lobby.m_Button_ActiveGameList.gameObject.activeSelf);
		Assert.False(m_Lobby.m_Button_CompletedGameList.gameObject.activeSelf);
		Assert.Equal("Completed Games", m_Lobby.m_ActiveListText.text);

		m_Lobby.EnableActiveGameList();
		Assert.False(m_Lobby.m_Button_ActiveGameList.gameObject.activeSelf);
		Assert.True(m_Lobby.m_Button_CompletedGameList.gameObject.activeSelf);
		Assert.Equal("Active Games & Matchmaking Requests", m_Lobby.m_ActiveListText.text);
	}

	[Fact]
	public void NotConnectedReconnectsThenSetsUpOnTheConnection()
	{
		AddGame(7, AscensionLib.OnlineGameState.InProgress);
		EnterLobby(bConnected: false);
		// Entering while not connected leaves the lobby connected after three frames, with the
		// slot and the labels filled from profile 1.
		Assert.True(Network.m_Network.m_bConnectedToServer);
		Assert.NotNull(Slot(7));
		Assert.Equal("Alice", m_Lobby.m_userNameLabel.text);
		Assert.Equal("1500", m_Lobby.m_userRatingLabel.text);
	}

	[Fact]
	public void IgnoredNetworkEventsReachNoCallback()
	{
		EnterLobby(bConnected: true);
		m_Lobby.m_userNameLabel.text = "old";
		// After IgnoreNetworkEvents, the profile reply changes no label.
		m_Lobby.IgnoreNetworkEvents();
		AscensionLib.NetworkRequestPlayerProfile(1);
		Frames(2);
		Assert.Equal("old", m_Lobby.m_userNameLabel.text);
	}
}
