/*
 * Builds every scene object in code and fills each script's serialized fields through Set, which
 * passes the field name and value to PlayerLoop.SetField. BuildAll makes the five screens first,
 * links the lobby to the join screen, and only then builds the boot object, whose ScreenManager
 * receives the screens array. Screen roots and the boot root start inactive, so in Unity their
 * components do not wake until activation; the boot root is switched on last, after every field is
 * set. Template objects hang under one shared inactive holder from Prefabs(), so their scripts
 * never run.
 */
using System;
using RentaBex.CrossPromo.Plugin.Manager;
using SyneNo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The program's scenes, built the way the engine would load them: objects, components and the
/// fields the scene sets. A screen scene starts hidden; the ScreenManager shows it.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Player instance ids for the two PlayerDisplay objects built in BuildInGame; the local
	/// display sits at the bottom of the board and the opponent's at the top.
	/// </summary>
	public const int k_LocalPlayer = 1;
	public const int k_Opponent = 2;

	// Locations the animation manager's handlers name, each with instances 0 to 5.
	private static readonly int[] k_Locations = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 17, 18, 19, 20, 21, 22, 23, 25, 26 };
	/// <summary>
	/// Announcement locations; each instance gets an AnnounceArea with an Announce child instead of
	/// a plain locator.
	/// </summary>
	private static readonly int[] k_AnnounceLocations = { 31, 32, 33, 34, 35, 36 };

	/// <summary>
	/// Shared inactive holder, created on first use by Prefabs() and reused by every later build.
	/// </summary>
	private static GameObject s_Prefabs;

	/// <summary>
	/// The whole program: the screens, then the boot scene that starts them.
	/// </summary>
	public static GameObject BuildAll(string analyticsKey)
	{
		// The order is relied on: index 0 must be the lobby and index 2 the join screen for the
		// next two lines, and the same array becomes the ScreenManager's scene list.
		GameObject[] screens = { BuildOnlineLobby(), BuildConfirmPopup(), BuildJoinViewGame(), BuildInAppMenu(), BuildInGame() };
		GameObject lobby = screens[0];
		// The join screen is linked here because it does not exist until its own builder has run.
		Set(lobby.GetComponent<UI_OnlineLobby>(), "m_joinGameScreen", screens[2].GetComponent<UI_OnlineJoinViewGame>());
		return BuildBoot(analyticsKey, screens);
	}

	public static GameObject BuildBoot(string analyticsKey, GameObject[] screens)
	{
		// Built inactive so that, as Unity does for inactive objects, none of the components added
		// below wake before Set has filled their fields.
		GameObject boot = Make("Boot", null, false);
		GameObject camera = Make("Main Camera", boot.transform);
		camera.transform.position = new Vector3(0f, 0f, -10f);
		// Orthographic size is half the view height in world units: a height of 1080 gives 540, so
		// one world unit covers one pixel.
		camera.AddComponent<Camera>().orthographicSize = Screen.height / 2f;
		boot.AddComponent<InitializeAscensionLib>();
		boot.AddComponent<VersionManager>();
		Set(boot.AddComponent<AnalyticsManager>(), "m_ApiKey", analyticsKey);
		boot.AddComponent<SteamManager>();
		boot.AddComponent<PlatformManager>();
		boot.AddComponent<Network>();
		GameObject iap = Make("IAP Manager", boot.transform);
		iap.tag = "IAP Manager";
		iap.AddComponent<InAppPurchase_Steam>();
		iap.AddComponent<InAppPurchaseWrapper>();
		ScreenManager screenManager = boot.AddComponent<ScreenManager>();
		Set(screenManager, "m_Scenes", screens);
		// The same string as the name the lobby root gets in BuildOnlineLobby.
		Set(screenManager, "m_FirstScene", "OnlineLobby");
		// Switching the boot root on last starts the program, with every field already set.
		boot.SetActive(true);
		return boot;
	}

	public static GameObject BuildOnlineLobby()
	{
		GameObject lobby = Make("OnlineLobby", null, false);
		UI_OnlineLobby script = lobby.AddComponent<UI_OnlineLobby>();
		// The slot template sits under the inactive holder, so its UIP_GameSlot never runs; the
		// game list gets it through m_GameSlotPrefab.
		GameObject slotPrefab = Make("GameSlot", Prefabs());
		Set(slotPrefab.AddComponent<UIP_GameSlot>(), "m_GameText", Text("Text", slotPrefab.transform));
		Set(slotPrefab.GetComponent<UIP_GameSlot>(), "m_DeleteHighlight", Make("DeleteHighlight", slotPrefab.transform));
		GameObject list = Make("GameList", lobby.transform);
		UIC_OnlineGameList gameList = list.AddComponent<UIC_OnlineGameList>();
		Set(gameList, "m_GameSlotPrefab", slotPrefab.GetComponent<UIP_GameSlot>());
		Set(gameList, "m_Content", Make("Content", list.transform).transform);
		script.m_onlineGameList = gameList;
		script.m_userNameLabel = Text("UserName", lobby.transform);
		script.m_userRatingLabel = Text("UserRating", lobby.transform);
		GameObject avatar = Make("Avatar", lobby.transform);
		script.m_userAvatar = avatar.AddComponent<Avatar_UI>();
		Set(script.m_userAvatar, "m_Image", avatar.AddComponent<Image>());
		// Eight blank avatar sprites, named Avatar 0 to Avatar 7.
		Set(script.m_userAvatar, "m_Avatars", Sprites("Avatar", 8));
		script.m_Button_ActiveGameList = Make("ActiveGamesButton", lobby.transform).AddComponent<Button>();
		script.m_Button_CompletedGameList = Make("CompletedGamesButton", lobby.transform).AddComponent<Button>();
		script.m_ActiveListText = Text("ListText", lobby.transform);
		script.m_selectSlotAudio = Audio("SelectSlotAudio", lobby.transform, "SelectSlot");
		script.m_toggleAudio = Audio("ToggleAudio", lobby.transform, "Toggle");
		return lobby;
	}

	public static GameObject BuildConfirmPopup()
	{
		GameObject popup = Make("ConfirmPopup", null, false);
		UI_ConfirmPopup script = popup.AddComponent<UI_ConfirmPopup>();
		Set(script, "m_Text", Text("Text", popup.transform));
		Set(script, "m_CancelButton", Make("CancelButton", popup.transform));
		// The confirm button is given to no field of the popup script; only its name identifies
		// it.
		Make("ConfirmButton", popup.transform);
		return popup;
	}

	public static GameObject BuildJoinViewGame()
	{
		GameObject screen = Make("Join/View Game", null, false);
		UI_OnlineJoinViewGame script = screen.AddComponent<UI_OnlineJoinViewGame>();
		Set(script, "m_RoundText", Text("RoundText", screen.transform));
		Set(script, "m_ActionText", Text("ActionText", screen.transform));
		return screen;
	}

	/// <summary>
	/// The store's screen is not part of these scripts: a plain object.
	/// </summary>
	public static GameObject BuildInAppMenu()
	{
		return Make("InAppMenu", null, false);
	}

	public static GameObject BuildInGame()
	{
		// Children made active below still stay hidden until the ScreenManager shows this root.
		GameObject inGame = Make("InGame", null, false);
		Transform board = Make("Board", inGame.transform).transform;
		AscensionGame game = inGame.AddComponent<AscensionGame>();
		AscensionAnimationManager animationManager = inGame.AddComponent<AscensionAnimationManager>();
		AscensionCardManager cardManager = inGame.AddComponent<AscensionCardManager>();
		AscensionAudioHandlerIngame audio = inGame.AddComponent<AscensionAudioHandlerIngame>();
		DragManager dragManager = inGame.AddComponent<DragManager>();
		AscensionMagnifyManager magnifyManager = inGame.AddComponent<AscensionMagnifyManager>();
		PopupManager popupManager = inGame.AddComponent<PopupManager>();

		GameObject layer = Make("AnimationLayer", inGame.transform);
		// The layer sits one unit nearer the camera, which is at z -10, than the board at z 0.
		layer.transform.localPosition = new Vector3(0f, 0f, -1f);
		Set(animationManager, "m_DefaultAnimationLayer", layer.AddComponent<AnimationLayer>());
		// 23 locations with six instances each give 138 locators under the board.
		foreach (int location in k_Locations)
		{
			for (int instance = 0; instance < 6; instance++)
			{
				GameObject place = Make("Locator " + location + "/" + instance, board);
				// Location 7, instance 2 gives x = -800 + (7 % 6) * 320 = -480 and y = -450 + (7 /
				// 6) * 220 + 2 * 30 = -170; instances of one location stack 30 units apart.
				place.transform.localPosition = new Vector3(-800f + (location % 6) * 320f, -450f + (location / 6) * 220f + instance * 30f, 0f);
				// Set returns the component it was given, which lets both locator fields be set in
				// one chained call.
				Set(Set(place.AddComponent<AscensionAnimationLocator>(), "m_LocatorIndex", location), "m_LocatorInstanceID", instance);
				// Only locators at the player deck location get m_bShowCardBack set true.
				Set(place.GetComponent<AscensionAnimationLocator>(), "m_bShowCardBack", location == AscensionAnimationManager.k_animLocationPlayerDeck);
				// Hand and center row locators also get two five-entry scale arrays whose entries
				// pair by index.
				if (location == AscensionAnimationManager.k_animLocationPlayerHand || location == AscensionAnimationManager.k_animLocationCenterRow)
				{
					Set(place.AddComponent<AdjustCardScaleForAspectRatio>(), "m_AdjustScaleFullSize", new float[] { 0.8f, 0.85f, 0.9f, 1.0f, 1.1f });
					Set(place.GetComponent<AdjustCardScaleForAspectRatio>(), "m_AdjustScaleHalfHeight", new float[] { 0.4f, 0.45f, 0.5f, 0.5f, 0.55f });
				}
			}
		}
		// Six announcement locations with six instances each add 36 more locators.
		foreach (int location in k_AnnounceLocations)
		{
			for (int instance = 0; instance < 6; instance++)
			{
				// The locator sits at the centre of its area, from which it is kept on screen.
				GameObject area = Make("AnnounceArea " + location + "/" + instance, board);
				// All 36 areas share one position, so announcements of every location appear in
				// the same spot.
				area.transform.localPosition = new Vector3(700f, 200f, 0f);
				GameObject announce = Make("Announce " + location + "/" + instance, area.transform);
				announce.AddComponent<RectTransform>().sizeDelta = new Vector2(400f, 600f);
				Set(Set(announce.AddComponent<AscensionAnimationLocator>(), "m_LocatorIndex", location), "m_LocatorInstanceID", instance);
				announce.AddComponent<AnnouncementLocator>();
			}
		}

		// The card template: AscensionCard turns its Face child as the internal rotation, and the
		// card manager receives the template as m_CardPrefab.
		GameObject cardPrefab = Make("Card", Prefabs());
		GameObject face = Make("Face", cardPrefab.transform);
		Set(cardPrefab.AddComponent<AscensionCard>(), "m_InternalRotation", face.transform);
		Image glow = Make("Glow", face.transform).AddComponent<Image>();
		Set(cardPrefab.GetComponent<AscensionCard>(), "m_GlowImage", glow);
		Set(cardManager, "m_CardPrefab", cardPrefab);
		// CardLimbo is made inactive, so anything parented to it is hidden.
		Set(cardManager, "m_CardLimbo", Make("CardLimbo", inGame.transform, false).transform);
		Set(cardManager, "m_AnimationManager", animationManager);

		// The card manager and animation manager hold each other; both links are set before the
		// InGame root is shown.
		Set(animationManager, "m_CardManager", cardManager);
		Set(animationManager, "m_AscensionGame", game);
		Set(animationManager, "m_AudioManager", audio);
		// Eight token names, reached from resource types 2 to 9 through tokens[type - 2].
		string[] tokens = { "Rune", "RuneMechana", "Power", "Honor", "Energy", "Insight", "TempleLife", "TempleDeath" };
		// Ten slots so a resource type indexes the array directly; slots 0 and 1 stay null.
		GameObject[] pool = new GameObject[10];
		for (int type = 2; type < 10; type++)
		{
			GameObject token = Make(tokens[type - 2] + "Token", Prefabs());
			Set(token.AddComponent<AscensionResource>(), "m_CountText", Text("Count", token.transform));
			// The field name is built from the token name, so type 2 sets m_AnimateRuneTokenPrefab
			// and type 9 m_AnimateTempleDeathTokenPrefab; renaming an entry needs a matching field
			// on the animation manager.
			Set(animationManager, "m_Animate" + tokens[type - 2] + "TokenPrefab", token);
			pool[type] = Make("TokenPool " + tokens[type - 2], board);
			// Pools stack up the right edge 80 units apart, from y -240 for type 2 to y 320 for
			// type 9.
			pool[type].transform.localPosition = new Vector3(850f, -400f + type * 80f, 0f);
		}
		Set(animationManager, "m_AnimateTokenDestinations", pool);
		foreach (int player in new[] { k_LocalPlayer, k_Opponent })
		{
			GameObject display = Make("PlayerDisplay " + player, board);
			display.transform.localPosition = new Vector3(-850f, player == k_LocalPlayer ? -480f : 480f, 0f);
			// Indexed by resource type like the pool array: 0 and 1 null, types 2 to 9 placed from
			// x 80 to x 360, 40 units apart.
			GameObject[] places = new GameObject[10];
			for (int type = 2; type < 10; type++)
			{
				places[type] = Make(tokens[type - 2], display.transform);
				places[type].transform.localPosition = new Vector3(type * 40f, 0f, 0f);
			}
			Set(Set(display.AddComponent<PlayerDisplay>(), "m_PlayerInstanceID", player), "m_ResourceLocations", places);
		}

		GameObject die = Make("DeliriumDie", Prefabs());
		// The die template's locator keeps index 0, which AnimationLocator.Start skips, and under
		// the inactive holder it never starts anyway.
		die.AddComponent<AnimationLocator>();
		AscensionDeliriumDie dieScript = die.AddComponent<AscensionDeliriumDie>();
		Set(dieScript, "m_DeliriumDieImage", Make("Face", die.transform).AddComponent<Image>());
		// Six blank die-face sprites, DieFace 0 to DieFace 5.
		Set(dieScript, "m_DeliriumDieFaces", Sprites("DieFace", 6));
		Set(animationManager, "m_DeliriumDiePrefab", die);
		GameObject dieButton = Make("DeliriumDieButton", inGame.transform);
		dieButton.AddComponent<Button>();
		Set(animationManager, "m_DisableDeliriumDieButton", dieButton);

		Set(audio, "m_AnimationManager", animationManager);
		Set(audio, "m_CardManager", cardManager);
		Set(audio, "m_DragManager", dragManager);
		Set(audio, "m_AudioSource", inGame.AddComponent<AudioSource>());
		Set(audio, "m_DragAudioSource", Make("DragAudio", inGame.transform).AddComponent<AudioSource>());
		// Every non-public instance field of type AudioClip[] on the audio handler is filled by
		// reflection, so a new clip array field is picked up without changing this loop.
		foreach (System.Reflection.FieldInfo field in typeof(AscensionAudioHandlerIngame).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
		{
			if (field.FieldType == typeof(AudioClip[]))
			{
				// Six clips of a list, or the monsters' own clips by name.
				string[] names = field.Name == "m_AudioDefeatMonster" ? new[] { "Rat King", "Nemesis", "Samael the Fallen" } : new[] { "1", "2", "3", "4", "5", "6" };
				// Each clip is 22050 mono samples at 44100 Hz, half a second; a field named m_X
				// gets clips X 1 to X 6 once Substring(2) drops the m_, while the defeat-monster
				// field gets one clip per monster name.
				Set(audio, field.Name, Array.ConvertAll(names, n => AudioClip.Create(field.Name == "m_AudioDefeatMonster" ? n : field.Name.Substring(2) + " " + n, 22050, 1, 44100, false)));
			}
		}

		GameObject popup = Make("DeliriumDiePopup", inGame.transform, false);
		ActionPopup_DeliriumDie popupScript = popup.AddComponent<ActionPopup_DeliriumDie>();
		Set(popupScript, "m_audioHandler", audio);
		Set(popupScript, "m_deliriumDie", Make("Die", popup.transform).transform);
		Set(popupScript, "m_slowRotateSpeed", 90f);
		Set(popupScript, "m_fastRotateSpeed", 720f);
		Set(popupScript, "m_accelerationTime", 0.5f);
		Set(popupScript, "m_slowDownTime", 1.0f);
		Set(popupScript, "m_titleText", Text("Title", popup.transform));
		Set(popupScript, "m_infoText", Text("Info", popup.transform));
		Set(popupScript, "m_buttonCancel", Make("CancelButton", popup.transform));
		Set(popupScript, "m_buttonConfirm", Make("ConfirmButton", popup.transform));
		Set(popupScript, "m_buttonClose", Make("CloseButton", popup.transform));
		// The finish rotations and result strings both have five entries.
		Set(popupScript, "m_finishPositions", new[] { new Vector3(0f, 0f, 0f), new Vector3(90f, 0f, 0f), new Vector3(0f, 90f, 0f), new Vector3(0f, 180f, 0f), new Vector3(0f, 270f, 0f) });
		Set(popupScript, "m_resultsStrings", new[] { "The Mother", "The Crown", "The Flame", "The Gate", "The Star" });
		// Slot 0 is left null, which puts the die popup at index 1.
		Set(popupManager, "m_Popups", new PopupBase[] { null, popupScript });

		Set(game, "m_AnimationManager", animationManager);
		Set(game, "m_AudioHandler", audio);
		Set(game, "m_MagnifyManager", magnifyManager);
		Set(game, "m_PopupManager", popupManager);
		Set(game, "m_LifeboundList", Make("LifeboundList", inGame.transform).transform);
		Set(game, "m_RoundText", Text("RoundText", inGame.transform));
		return inGame;
	}

	/// <summary>
	/// Sets a field the scene sets, as the engine does when it loads the scene.
	/// </summary>
	public static T Set<T>(T component, string fieldName, object value) where T : Component
	{
		// Returns what PlayerLoop.SetField returns, which the chained calls above use as the
		// component again.
		return PlayerLoop.SetField(component, fieldName, value);
	}

	public static GameObject Make(string name, Transform parent, bool active = true)
	{
		GameObject gameObject = new GameObject(name);
		// The active flag is set before parenting; an object made active under an inactive parent
		// stays hidden until that parent is shown.
		gameObject.SetActive(active);
		// A null parent leaves the object at the scene root; false keeps local position, rotation
		// and scale rather than world ones.
		gameObject.transform.SetParent(parent, false);
		return gameObject;
	}

	// Prefabs are assets, not objects of a scene: they sit under a hidden holder and never run.
	private static Transform Prefabs()
	{
		// Created once, inactive; later calls reuse the same holder.
		if (s_Prefabs == null)
		{
			s_Prefabs = Make("Prefabs", null, false);
		}
		return s_Prefabs.transform;
	}

	private static TextMeshProUGUI Text(string name, Transform parent)
	{
		return Make(name, parent).AddComponent<TextMeshProUGUI>();
	}

	private static AudioSource Audio(string name, Transform parent, string clipName)
	{
		AudioSource source = Make(name, parent).AddComponent<AudioSource>();
		// Each source gets its own half-second clip: 22050 mono samples at 44100 Hz.
		source.clip = AudioClip.Create(clipName, 22050, 1, 44100, false);
		return source;
	}

	// Blank placeholder art.
	private static Sprite[] Sprites(string name, int count)
	{
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
		{
			// Names run from name 0 to name count minus one.
			sprites[i] = new Sprite { name = name + " " + i };
		}
		return sprites;
	}
}
