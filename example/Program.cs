using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;

/// <summary>
/// Starts the program on the engine stand-in: builds the scenes, runs the player loop for a number
/// of frames, then exits. What a player clicks and what the server or rules library send are the
/// run's input (--input), given to the stand-ins' own calls at the frames it names.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Dictionary<string, string> options = new Dictionary<string, string>();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			options[args[i].TrimStart('-')] = args[i + 1];
		}
		int frames = int.Parse(Option(options, "frames", "100"));
		Application.persistentDataPath = Path.GetFullPath(Option(options, "data", "."));
		Application.streamingAssetsPath = Path.GetFullPath(Option(options, "streaming", "StreamingAssets"));
		Screen.width = int.Parse(Option(options, "width", "1920"));
		Screen.height = int.Parse(Option(options, "height", "1080"));
		List<string[]> input = new List<string[]>();
		if (options.ContainsKey("input"))
		{
			foreach (string line in File.ReadAllLines(options["input"]))
			{
				if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
				{
					input.Add(line.Trim().Split(' ', 3));
				}
			}
		}
		Scenes.BuildAll(Option(options, "analytics-key", "local-key"));
		for (int frame = 0; frame < frames; frame++)
		{
			foreach (string[] command in input)
			{
				if (command[0] == "at" && int.Parse(command[1]) == frame)
				{
					Run(command[2]);
				}
			}
			PlayerLoop.Step(0.02f);
			// Lets the stand-in's web requests answer between frames.
			Thread.Sleep(2);
		}
		return 0;
	}

	private static string Option(Dictionary<string, string> options, string name, string fallback)
	{
		string value;
		return options.TryGetValue(name, out value) ? value : fallback;
	}

	/// <summary>
	/// One input command; the README lists them.
	/// </summary>
	public static void Run(string command)
	{
		string[] words = command.Split(' ');
		string rest = words.Length > 1 ? command.Substring(words[0].Length + 1) : string.Empty;
		switch (words[0])
		{
		case "game":
			AscensionLib.OnlineGame game = new AscensionLib.OnlineGame();
			game.gameID = uint.Parse(words[1]);
			game.state = (AscensionLib.OnlineGameState)Enum.Parse(typeof(AscensionLib.OnlineGameState), words[2]);
			game.numPlayers = int.Parse(words[3]);
			game.saveData.setFlags = Convert.ToUInt32(words[4], 16);
			game.saveData.promoFlags = Convert.ToUInt32(words[5], 16);
			game.saveData.roundNumber = int.Parse(words[6]);
			AscensionLib.s_OnlineGames.Add(game);
			break;
		case "profile":
			PlayerProfile profile = new PlayerProfile();
			profile.userID = int.Parse(words[1]);
			profile.userGameStats.userRating = int.Parse(words[2]);
			profile.userAvatar = int.Parse(words[3]);
			profile.displayName = string.Join(" ", words, 4, words.Length - 4);
			AscensionLib.AddPlayerProfile(profile);
			break;
		case "card":
			AscensionLib.AddCard(int.Parse(words[1]), string.Join(" ", words, 4, words.Length - 4), int.Parse(words[2]), ushort.Parse(words[3]));
			break;
		case "place":
			// A card already on the board: made by the card manager and put at a locator.
			AscensionCardManager cardManager = UnityEngine.Object.FindObjectOfType<AscensionCardManager>();
			AscensionAnimationManager animationManager = UnityEngine.Object.FindObjectOfType<AscensionAnimationManager>();
			GameObject card = cardManager.GetCardFromInstanceID(int.Parse(words[1]), true);
			card.transform.SetParent(animationManager.GetAnimationLocator(int.Parse(words[2]), int.Parse(words[3])).transform, false);
			card.SetActive(true);
			break;
		case "event":
			QueueEvent(words);
			break;
		case "confirm":
			AscensionLib.NetworkConfirmCount = uint.Parse(words[1]);
			break;
		case "click":
			// A button's click, as the scene wires it: a message to the object's scripts.
			Find(string.Join(" ", words, 1, words.Length - 2)).SendMessage(words[words.Length - 1]);
			break;
		case "prefs":
			foreach (string key in words[1..])
			{
				Debug.Log("prefs " + key + " = " + PlayerPrefs.GetFloat(key, PlayerPrefs.GetInt(key)));
			}
			break;
		case "show":
			Show(Find(rest));
			break;
		default:
			Debug.LogError("Unknown input: " + command);
			break;
		}
	}

	// event <struct of GameEvent> field=value ...: queued as the rules engine's output.
	private static void QueueEvent(string[] words)
	{
		Type structType = typeof(GameEvent).GetNestedType(words[1]);
		object data = Activator.CreateInstance(structType);
		for (int i = 2; i < words.Length; i++)
		{
			string[] pair = words[i].Split('=');
			FieldInfo field = structType.GetField(pair[0]);
			field.SetValue(data, Convert.ChangeType(pair[1].Replace('_', ' '), field.FieldType));
		}
		string typeName = words[1] == "ActionEvent" ? "AscensionActionEvent" : words[1];
		uint eventType = Enum.IsDefined(typeof(GameEvent.EVENT_TYPE), typeName) ? (uint)Enum.Parse(typeof(GameEvent.EVENT_TYPE), typeName) : (uint)Enum.Parse(typeof(GameEvent.Type), typeName);
		typeof(AscensionLib).GetMethod("QueueGameEvent").MakeGenericMethod(structType).Invoke(null, new object[] { eventType, data });
	}

	// Shown objects first: a prefab or a hidden copy may share the name.
	private static GameObject Find(string name)
	{
		GameObject found = null;
		foreach (GameObject gameObject in Resources.FindObjectsOfTypeAll<GameObject>())
		{
			if (gameObject.name == name && (found == null || (!found.activeInHierarchy && gameObject.activeInHierarchy)))
			{
				found = gameObject;
			}
		}
		if (found == null)
		{
			throw new ArgumentException("No object " + name);
		}
		return found;
	}

	private static void Show(GameObject gameObject)
	{
		TextMeshProUGUI text = gameObject.GetComponent<TextMeshProUGUI>();
		Debug.Log("show " + gameObject.name + ": " + (gameObject.activeInHierarchy ? "shown" : "hidden")
			+ ", under " + (gameObject.transform.parent != null ? gameObject.transform.parent.name : "nothing")
			+ ", at " + gameObject.transform.position + (text != null ? ", text \"" + text.text + "\"" : string.Empty));
	}
}
