/*
 * Builds one GameEventBuffer in Awake and hooks up the animation manager, the in-game audio
 * handler and its own delirium-result handler. Each Update then drains the rules library's events,
 * unless a blocking popup or the animation manager holds the game. A static callback writes the
 * save bytes the library hands over to ScreenManager's file path. Lookups search this object's
 * children, inactive ones included, by player, card-in-play or ability instance id.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using TMPro;
using UnityEngine;

/// <summary>
/// The game screen: it feeds the rules library's events to the animation manager and the audio
/// handler, and finds the scene's player displays, cards in play and lifebound cards.
/// </summary>
public class AscensionGame : MonoBehaviour
{
	public static bool s_loadingIntoCompletedGame;

	[SerializeField]
	private AscensionAnimationManager m_AnimationManager;
	[SerializeField]
	private AscensionAudioHandlerIngame m_AudioHandler;
	[SerializeField]
	private AscensionMagnifyManager m_MagnifyManager;
	[SerializeField]
	private PopupManager m_PopupManager;
	[SerializeField]
	private Transform m_LifeboundList;
	[SerializeField]
	private TextMeshProUGUI m_RoundText;

	/// <summary>
	/// Created in Awake, so handlers exist before the first Update drains events; an event of a
	/// type with no handler is still taken and dropped.
	/// </summary>
	private GameEventBuffer m_GameEventBuffer;

	[MonoPInvokeCallback(typeof(AscensionLib.SaveDataFunc))]
	public static void OnSaveData(IntPtr data, int size)
	{
		// Copies exactly size bytes out of the library's buffer; WriteAllBytes replaces any
		// earlier save at that path.
		byte[] bytes = new byte[size];
		Marshal.Copy(data, bytes, 0, size);
		File.WriteAllBytes(ScreenManager.s_fullFilename, bytes);
		Debug.Log("Saved " + ScreenManager.s_shortFilename);
	}

	private void Awake()
	{
		m_GameEventBuffer = new GameEventBuffer();
		if (m_AnimationManager != null)
		{
			m_AnimationManager.RegisterEventHandlers(m_GameEventBuffer);
		}
		if (m_AudioHandler != null)
		{
			m_AudioHandler.RegisterEventHandlers(m_GameEventBuffer);
			m_AudioHandler.RegisterMagnifyManager(m_MagnifyManager);
		}
		// Handlers of one type run in registration order, so this runs after any the managers
		// added for the same type.
		m_GameEventBuffer.RegisterEventHandler((uint)GameEvent.EVENT_TYPE.DeliriumResult, HandleDeliriumResult);
	}

	private void Update()
	{
		// While blocked, no events are taken, so they wait in the library until the popup is
		// dismissed.
		if (m_PopupManager != null && m_PopupManager.BlockGameUpdate())
		{
			return;
		}
		if (m_AnimationManager != null && m_AnimationManager.PauseForAnimationManager())
		{
			return;
		}
		// May stop early when a handler sets bBreakFromUpdateLoop; the rest stay for a later
		// frame.
		m_GameEventBuffer.ProcessEvents();
		// Draws and reveals wait for the server's confirmation before the game goes on.
		if (m_AnimationManager != null)
		{
			m_AnimationManager.AddWaitForAnimationConfirmation();
		}
	}

	public void SetRoundNumber(int roundNumber)
	{
		if (m_RoundText != null)
		{
			m_RoundText.text = "Round " + roundNumber;
		}
	}

	/// <summary>
	/// The HUD die button: asks whether to pay for a roll.
	/// </summary>
	public void OnDeliriumDieButtonPress()
	{
		m_PopupManager.SetPopup(EPopups.DELIRIUM_DIE);
		// Null if the popup set for DELIRIUM_DIE is not this type, and then no decision is shown.
		ActionPopup_DeliriumDie popup = m_PopupManager.GetCurrentPopup() as ActionPopup_DeliriumDie;
		if (popup != null)
		{
			popup.DisplayDecision();
		}
	}

	// A result for a player (0 ends a roll) is shown on the open die popup.
	private void HandleDeliriumResult(IntPtr eventBuffer, GameEventFeedback eventFeedback)
	{
		// Reads the pinned bytes GameEventBuffer passes, so this struct's layout must match the
		// library's.
		GameEvent.DeliriumResult deliriumResult = (GameEvent.DeliriumResult)Marshal.PtrToStructure(eventBuffer, typeof(GameEvent.DeliriumResult));
		ActionPopup_DeliriumDie popup = m_PopupManager != null ? m_PopupManager.GetCurrentPopup() as ActionPopup_DeliriumDie : null;
		if (deliriumResult.player_instance_id != 0 && popup != null)
		{
			popup.DisplayResults(deliriumResult.result);
		}
	}

	public int GetLocalPlayerInstanceID()
	{
		return AscensionLib.GetLocalPlayerInstanceID();
	}

	public PlayerDisplay GetPlayerDisplayByInstanceID(int instanceID)
	{
		// The true argument includes inactive children; returns the first match or null.
		return Array.Find(GetComponentsInChildren<PlayerDisplay>(true), display => display.GetPlayerInstanceID() == instanceID);
	}

	public AscensionCardInPlay GetCardInPlay(int instanceID)
	{
		return FindCardInPlay(cardInPlay => cardInPlay.GetInstanceIDInPlay() == instanceID);
	}

	public AscensionCardInPlay GetCardInPlayByAbilityInstanceID(int abilityInstanceID)
	{
		return FindCardInPlay(cardInPlay => cardInPlay.GetAbilityInstanceID() == abilityInstanceID);
	}

	private AscensionCardInPlay FindCardInPlay(Predicate<AscensionCardInPlay> match)
	{
		return Array.Find(GetComponentsInChildren<AscensionCardInPlay>(true), match);
	}

	public AscensionCard FindCardInLifeboundList(int instanceID)
	{
		if (m_LifeboundList == null)
		{
			return null;
		}
		return Array.Find(m_LifeboundList.GetComponentsInChildren<AscensionCard>(true), card => card.GetCardInstanceID() == instanceID);
	}
}
