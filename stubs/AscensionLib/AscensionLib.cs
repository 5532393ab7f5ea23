// Stand-in for the native rules library and the game server it talks to. It cannot play the game:
// what the rules engine or the server would produce (game events, cards, online games, profiles,
// move confirmations) is put in through the calls marked "stand-in only", and it acts on what the
// game asks of it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public static class AscensionLib
{
	public delegate void SaveDataFunc(IntPtr data, int size);

	public delegate void GameOptionsListener(int option, int value);

	public enum OnlineGameState
	{
		Invited,
		WaitingToLaunch,
		InProgress,
		QuickMatchRequest,
		Completed
	}

	public class OnlineGame
	{
		public uint gameID;
		public ShortSaveStruct saveData;
		public int numPlayers;
		public OnlineGameState state;
		public bool localPlayerForfeited;
		public bool allOpponentsForfeited;
		public bool forfeitedAsLastPlayer;
	}

	private static SaveDataFunc s_SaveDataFunc;
	private static readonly Queue<KeyValuePair<uint, byte[]>> s_GameEvents = new Queue<KeyValuePair<uint, byte[]>>();
	private static readonly Queue<KeyValuePair<int, int>> s_NetworkEvents = new Queue<KeyValuePair<int, int>>();
	private static readonly Dictionary<int, Tuple<string, int, ushort>> s_Cards = new Dictionary<int, Tuple<string, int, ushort>>();
	private static readonly Dictionary<int, PlayerProfile> s_Profiles = new Dictionary<int, PlayerProfile>();
	private static readonly System.Random s_Random = new System.Random();

	public static string DataPath { get; private set; }
	public static int ThreadCount { get; private set; }
	public static int GameSpeed { get; private set; }
	public static GameOptionsListener OptionsListener { get; private set; }
	public static ushort LastSelectedOption { get; private set; }
	public static int LocalPlayerInstanceID { get; set; } = 1;
	public static uint NetworkConfirmCount { get; set; }
	public static int LocalUserID { get; set; } = 1;
	public static int MonitoredGameID { get; private set; }
	public static readonly List<OnlineGame> s_OnlineGames = new List<OnlineGame>();

	// ---- Start-up

	public static void Initialize(string dataPath, int threadCount)
	{
		DataPath = dataPath;
		ThreadCount = threadCount;
		Debug.Log("AscensionLib (stand-in): data " + dataPath + ", " + threadCount + " threads");
	}

	public static void SetSaveDataFunc(SaveDataFunc saveDataFunc)
	{
		s_SaveDataFunc = saveDataFunc;
	}

	public static void SetGameOptionsListener(GameOptionsListener listener)
	{
		OptionsListener = listener;
	}

	/// <summary>
	/// The old save of a slot is oldsave&lt;slot&gt;.dat in the persistent-data folder; its bytes are
	/// handed, pinned, to the save-data function.
	/// </summary>
	public static bool AttemptToLoadOldSaveData(int slot)
	{
		string path = Path.Combine(Application.persistentDataPath, "oldsave" + slot + ".dat");
		if (!File.Exists(path) || s_SaveDataFunc == null)
		{
			return false;
		}
		byte[] data = File.ReadAllBytes(path);
		GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
		try
		{
			s_SaveDataFunc(handle.AddrOfPinnedObject(), data.Length);
		}
		finally
		{
			handle.Free();
		}
		Debug.Log("AscensionLib (stand-in): migrated old save slot " + slot);
		return true;
	}

	public static int AttemptToLoadOldProfileData(IntPtr buffer, int size)
	{
		string path = Path.Combine(Application.persistentDataPath, "oldprofile.dat");
		if (!File.Exists(path))
		{
			return 0;
		}
		byte[] data = File.ReadAllBytes(path);
		int count = Math.Min(size, data.Length);
		Marshal.Copy(data, 0, buffer, count);
		return count;
	}

	public static void SetGameSpeed(int gameSpeed)
	{
		GameSpeed = gameSpeed;
	}

	// ---- The game in play

	/// <summary>
	/// Stand-in only: queues a game event, as the rules engine's output.
	/// </summary>
	public static void QueueGameEvent<T>(uint eventType, T eventStruct) where T : struct
	{
		byte[] data = new byte[Marshal.SizeOf<T>()];
		GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
		Marshal.StructureToPtr(eventStruct, handle.AddrOfPinnedObject(), false);
		handle.Free();
		s_GameEvents.Enqueue(new KeyValuePair<uint, byte[]>(eventType, data));
	}

	public static bool GetNextGameEvent(out uint eventType, out byte[] eventData)
	{
		bool bFound = s_GameEvents.TryDequeue(out KeyValuePair<uint, byte[]> next);
		eventType = next.Key;
		eventData = next.Value;
		return bFound;
	}

	public static int PendingGameEventCount
	{
		get { return s_GameEvents.Count; }
	}

	/// <summary>
	/// Stand-in only: a card of the game's card table.
	/// </summary>
	public static void AddCard(int instanceID, string name, int cardType, ushort factionFlags)
	{
		s_Cards[instanceID] = Tuple.Create(name, cardType, factionFlags);
	}

	public static string GetCardName(int instanceID)
	{
		return s_Cards.TryGetValue(instanceID, out Tuple<string, int, ushort> card) ? card.Item1 : string.Empty;
	}

	public static int GetCardType(int instanceID)
	{
		return s_Cards.TryGetValue(instanceID, out Tuple<string, int, ushort> card) ? card.Item2 : 0;
	}

	public static ushort GetCardFactionFlags(int instanceID)
	{
		return s_Cards.TryGetValue(instanceID, out Tuple<string, int, ushort> card) ? card.Item3 : (ushort)0;
	}

	public static int GetLocalPlayerInstanceID()
	{
		return LocalPlayerInstanceID;
	}

	public static uint GetCurrentGameNetworkConfirmCount()
	{
		return NetworkConfirmCount;
	}

	public static uint GetCurrentGameNextMoveIndex()
	{
		return NetworkConfirmCount + 1;
	}

	/// <summary>
	/// Paying for the Delirium die rolls it: a face of 1 to 5 for the local player.
	/// </summary>
	public static void SelectOption(ushort selectionHint)
	{
		LastSelectedOption = selectionHint;
		if (selectionHint == SelectionHint.PAY_FOR_DELIRIUM_DIE)
		{
			GameEvent.DeliriumResult result = new GameEvent.DeliriumResult();
			result.player_instance_id = LocalPlayerInstanceID;
			result.result = s_Random.Next(1, 6);
			QueueGameEvent((uint)GameEvent.EVENT_TYPE.DeliriumResult, result);
		}
	}

	// ---- The game server

	public static int NetworkConnect()
	{
		s_NetworkEvents.Enqueue(new KeyValuePair<int, int>((int)NetworkEvent.EventType.Event_ConnectedToServer, LocalUserID));
		return LocalUserID;
	}

	public static bool GetNextNetworkEvent(out int eventType, out int eventData)
	{
		bool bFound = s_NetworkEvents.TryDequeue(out KeyValuePair<int, int> next);
		eventType = next.Key;
		eventData = next.Value;
		return bFound;
	}

	public static List<OnlineGame> NetworkGetGameList()
	{
		return new List<OnlineGame>(s_OnlineGames);
	}

	private static OnlineGame FindGame(uint gameID)
	{
		return s_OnlineGames.Find(game => game.gameID == gameID);
	}

	public static void NetworkLaunchGame(uint gameID)
	{
		SetState(gameID, OnlineGameState.InProgress);
	}

	public static void NetworkAcceptGameInvite(uint gameID)
	{
		SetState(gameID, OnlineGameState.InProgress);
	}

	private static void SetState(uint gameID, OnlineGameState state)
	{
		OnlineGame game = FindGame(gameID);
		if (game != null)
		{
			game.state = state;
		}
	}

	public static void NetworkResumeGame(int gameID)
	{
		MonitoredGameID = gameID;
		Debug.Log("AscensionLib (stand-in): resumed online game " + gameID);
	}

	public static void NetworkClearMonitorGame()
	{
		MonitoredGameID = 0;
	}

	public static void NetworkDeleteGame(uint gameID)
	{
		s_OnlineGames.RemoveAll(game => game.gameID == gameID);
		Debug.Log("AscensionLib (stand-in): deleted online game " + gameID);
	}

	public static void NetworkWithdrawFromGame(uint gameID)
	{
		s_OnlineGames.RemoveAll(game => game.gameID == gameID);
	}

	public static void NetworkForfeitGame(uint gameID, bool bLastPlayer)
	{
		OnlineGame game = FindGame(gameID);
		if (game != null)
		{
			game.localPlayerForfeited = true;
			game.forfeitedAsLastPlayer = bLastPlayer;
			game.state = OnlineGameState.Completed;
		}
	}

	/// <summary>
	/// Stand-in only: a player profile, as the server's data.
	/// </summary>
	public static void AddPlayerProfile(PlayerProfile profile)
	{
		s_Profiles[profile.userID] = profile;
	}

	public static void NetworkRequestPlayerProfile(int userID)
	{
		if (s_Profiles.ContainsKey(userID))
		{
			s_NetworkEvents.Enqueue(new KeyValuePair<int, int>((int)NetworkEvent.EventType.Event_UpdatedPlayerProfile, userID));
		}
	}

	public static PlayerProfile GetPlayerProfile(int userID)
	{
		return s_Profiles.TryGetValue(userID, out PlayerProfile profile) ? profile : new PlayerProfile();
	}

	/// <summary>
	/// Stand-in only: forgets everything, as a fresh start.
	/// </summary>
	public static void Reset()
	{
		s_GameEvents.Clear();
		s_NetworkEvents.Clear();
		s_Cards.Clear();
		s_Profiles.Clear();
		s_OnlineGames.Clear();
		LastSelectedOption = 0;
		NetworkConfirmCount = 0;
		MonitoredGameID = 0;
	}
}
