/*
 * Turns animation events from the game's event buffer into on-screen motion for cards, resource
 * tokens and a single delirium die, on top of the AnimationManager base class.
 * RegisterEventHandlers hooks four handlers. Each handler copies a native event struct out of the
 * buffer with Marshal.PtrToStructure, resolves the objects and locators involved, and starts or
 * queues base-class animations. Their speed comes from the player's Option_AnimationSpeed
 * preference. Card draw and reveal moves and die moves are held in a list until the game's network
 * confirm count reaches a recorded move index; while AddWaitForAnimationConfirmation has set the
 * wait flag, PauseForAnimationManager reports a pause. Resource tokens in flight are tracked so
 * callers can subtract their values from displayed totals or destroy them all at once.
 */
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Adds game-specific event handling to AnimationManager. It reaches cards through m_CardManager,
/// player boards and cards in play through m_AscensionGame, and takes locator lookup, starting and
/// queueing from the base class.
/// </summary>
public class AscensionAnimationManager : AnimationManager
{
	/// <summary>
	/// Resource kinds carried by animation events. StartAnimationResource maps 2 through 9 to token
	/// prefabs, so type 1 (card) and any other value produce no token. The same values index
	/// m_AnimateTokenDestinations and are matched in SubtractAnimatingResources.
	/// </summary>
	public const uint k_animationTypeCard						= 1;
	public const uint k_animationTypeRune						= 2;
	public const uint k_animationTypeRuneMechana				= 3;
	public const uint k_animationTypePower						= 4;
	public const uint k_animationTypeHonor						= 5;
	public const uint k_animationTypeEnergy						= 6;
	public const uint k_animationTypeInsight					= 7;
	public const uint k_animationTypeTempleLife					= 8;
	public const uint k_animationTypeTempleDeath				= 9;
	
	/// <summary>
	/// Effect kinds from card animation events. Besides the Fate, Async, Draw and Reveal checks in
	/// HandleEventAnimationCard, the value indexes m_CardEffectColor directly, so effect 4 picks
	/// the fifth color entry.
	/// </summary>
	public const uint k_cardEffectPlay							= 1;
	public const uint k_cardEffectDraw							= 2;
	public const uint k_cardEffectAcquire						= 3;
	public const uint k_cardEffectDefeat						= 4;
	public const uint k_cardEffectDiscard						= 5;
	public const uint k_cardEffectBanish						= 6;
	public const uint k_cardEffectCopy							= 7;
	public const uint k_cardEffectSteal							= 8;
	public const uint k_cardEffectFate							= 9;
	public const uint k_cardEffectReveal						= 10;
	public const uint k_cardEffectTransform						= 11;
	public const uint k_cardEffectAsync							= 12;

	/// <summary>
	/// Locator categories passed with an instance id to the base class's GetAnimationLocator and
	/// StartAnimation. For the in-play and construct categories, HandleEventAnimationCard swaps a
	/// card-in-play id for its owner's id when the owner is not the local player.
	/// </summary>
	public const int k_animLocationPlayerHand					= 1;
	public const int k_animLocationPlayerDeck					= 2;
	public const int k_animLocationPlayerDiscard				= 3;
	public const int k_animLocationPlayerConstructs				= 4;
	public const int k_animLocationPlayerInPlay					= 5;
	public const int k_animLocationKingdomStack					= 6;
	public const int k_animLocationCenterRow					= 7;
	public const int k_animLocationPortalDeck					= 8;
	public const int k_animLocationVoid							= 9;
	public const int k_animLocationPlayedCards					= 10;
	public const int k_animLocationResolveEffects				= 11;
	public const int k_animLocationRevealCards					= 12;
	public const int k_animLocationEventCard					= 13;
	public const int k_animLocationSoulGemsStart				= 14;

	public const int k_animLocationUnassignedChampionList		= 17;
	public const int k_animLocationUnassignedChampionIncoming	= 18;
	public const int k_animLocationUnassignedChampionOutgoing	= 19;
	public const int k_animLocationPlayerDreamscape				= 20;
	public const int k_animLocationEndOfRainbow					= 21;
	public const int k_animLocationUnderPlayerConstructs		= 22;
	public const int k_animLocationAvailableTemples				= 23;
	/// <summary>
	/// RebuildAnimationManager registers the die's own AnimationLocator under this category, keyed
	/// by the die's instance id.
	/// </summary>
	public const int k_animLocationDeliriumDie					= 24;
	public const int k_animLocationDeliriumDieStart				= 25;
	public const int k_animLocationDeliriumDieResolve			= 26;
	//	Announce version
	public const int k_animLocationAnnounceCenterRow			= 31;
	/// <summary>
	/// Announce categories are a stop where a card pauses before a queued move takes it to its real
	/// destination. HandleEventAnimationCard maps each announce hint to one of them.
	/// </summary>
	public const int k_animLocationAnnounceKingdomStack			= 32;
	public const int k_animLocationAnnouncePortalDeck			= 33;
	public const int k_animLocationAnnouncePlayerConstruct		= 34;
	public const int k_animLocationAnnouncePlayerDiscard		= 35;
	public const int k_animLocationAnnounceReveal				= 36;
	/// <summary>
	/// Shares the value 36 with k_animLocationAnnounceReveal, so both names refer to the same
	/// locator category.
	/// </summary>
	public const int k_animLocationAnnounceAvailableTemple		= 36;

	/// <summary>
	/// Hints arrive in animation_event_hint. The low four bits (k_animHintAnnounceMask, 15) hold
	/// one of these values and are compared for equality, while bits from 0x00010000 upward are
	/// independent flags tested with a bitwise AND. Example: a hint of 0x00010002 means
	/// announce-discard plus animate-into-void.
	/// </summary>
	private const uint k_animHintNone							= 0;
	private const uint k_animHintAnnounceCenterRow				= 1;
	private const uint k_animHintAnnounceDiscard				= 2;
	private const uint k_animHintAnnounceDiscardInvoluntary		= 3;
	private const uint k_animHintAnnounceDefeatCultist			= 4;
	private const uint k_animHintAnnounceReveal					= 5;
	private const uint k_animHintCopyLifeboundCard				= 7;
	private const uint k_animHintAnnounceDreamscape				= 8;
	private const uint k_animHintCopyCard						= 9;
	private const uint k_animHintRevealPortal					= 10;
	private const uint k_animHintIncludePlayer					= 11;
	private const uint k_animHintAnnouncePlayConstruct			= 12;
	private const uint k_animHintAnnounceUseConstruct			= 13;
	private const uint k_animHintAnnounceAvailableTemple		= 14;
	private const uint k_animHintAnnounceStealTemple			= 15;
	private const uint k_animHintAnnounceMask					= 15;
	/// <summary>
	/// AnimateIntoVoid adds a second leg to the destination's instance id plus one (plus three for
	/// monsters). HideCardOnAnimEnd attaches the limbo callback so the card is moved to limbo when
	/// its animation ends.
	/// </summary>
	private const uint k_animHintFlagsAnimateIntoVoid			= 0x00010000;
	private const uint k_animHintFlagsHideCardOnAnimEnd			= 0x00020000;

	/// <summary>
	/// Set on a card animation when the event's effect is k_cardEffectFate, and passed to
	/// StartAnimation with the other flags.
	/// </summary>
	public const uint k_AnimationFlagEffectFate					= 0x00000010;

	/// <summary>
	/// Base rates, scaled by the per-kind multipliers computed in the SetAnimationRates methods.
	/// With Option_AnimationSpeed at its default of 1.0, a card moves at 512 * 2.0 = 1024 in XY.
	/// </summary>
	private const float k_AnimationMovementRateXY				= 512.0f;
	private const float k_AnimationMovementRateZ 				= 384.0f;
	private const float k_AnimationRotationRate					= 180.0f;
	private const float k_AnimationScaleRate					= 0.4f;
	private const float k_AnimationInternalRotationRate			= 324.0f;

	[SerializeField] private AscensionCardManager			m_CardManager;
	[SerializeField] private AscensionGame					m_AscensionGame;
	[SerializeField] private AscensionAudioHandlerIngame	m_AudioManager;
	/// <summary>
	/// Token prefabs, one per resource kind, chosen by the switch in StartAnimationResource. An
	/// instance without an AscensionResource component is destroyed and nothing animates.
	/// </summary>
	[SerializeField] private GameObject						m_AnimateRuneTokenPrefab;
	[SerializeField] private GameObject						m_AnimateRuneMechanaTokenPrefab;
	[SerializeField] private GameObject						m_AnimatePowerTokenPrefab;
	[SerializeField] private GameObject						m_AnimateHonorTokenPrefab;
	[SerializeField] private GameObject						m_AnimateEnergyTokenPrefab;
	[SerializeField] private GameObject						m_AnimateInsightTokenPrefab;
	[SerializeField] private GameObject						m_AnimateTempleLifeTokenPrefab;
	[SerializeField] private GameObject						m_AnimateTempleDeathTokenPrefab;
	/// <summary>
	/// Instantiated once, on the first delirium die event, by GetDeliriumDieFromInstanceID.
	/// </summary>
	[SerializeField] private GameObject						m_DeliriumDiePrefab;
	/// <summary>
	/// Handed to the die script at creation through SetDelirumDieButton.
	/// </summary>
	[SerializeField] private GameObject						m_DisableDeliriumDieButton;
	/// <summary>
	/// Indexed by the resource type constant, not from zero by kind, so element 5 is the honor
	/// spot. Used as source or destination when a resource event gives location none with instance
	/// id 0, and as the honor source fallback.
	/// </summary>
	[SerializeField] private GameObject[]					m_AnimateTokenDestinations;
	
	/// <summary>
	/// Glow colors indexed by effect_type. Effect 0 turns the glow override off instead of reading
	/// this table, and any effect at or above the table length (13) falls back to entry 0.
	/// </summary>
	public static Color32[] m_CardEffectColor = new Color32[]
	{
		new Color32(255, 255,	255, 255),
		new Color32(255, 255,	255, 255),
		new Color32(255, 255,	255, 255),
		new Color32(	0, 255,	  0, 255),
		new Color32(255,   0,	  0, 255),
		new Color32(255, 255,	  0, 255),
		new Color32(200, 100, 255, 255),
		new Color32(	0, 255,	183, 255),
		new Color32(247, 148, 	 29, 255),
		new Color32(	0,   0,	  0, 255),
		new Color32(255, 255, 255, 255),
		new Color32(255, 255, 255, 255),
		new Color32(255,   0,	  0, 255)
	};

	/// <summary>
	/// Set only by AddWaitForAnimationConfirmation while confirm entries are pending, and cleared
	/// by Update once the list drains. While it is set, PauseForAnimationManager returns true.
	/// </summary>
	private bool							m_bWaitForAnimationConfirmation = false;
	/// <summary>
	/// Tokens started by StartAnimationResource and not yet at their destination.
	/// EndResourceAnimationCallback removes each one on arrival; the Subtract methods read the
	/// list.
	/// </summary>
	private System.Collections.Generic.List<AscensionResource> m_AnimateResourceList = new System.Collections.Generic.List<AscensionResource>();
	/// <summary>
	/// Placeholder for a card the local player is drawing. It is owned here and destroyed when
	/// replaced, or when a card event out of the local player's deck takes over its position.
	/// </summary>
	private GameObject						m_PendingCardDraw;
	/// <summary>
	/// Animations held until the network confirm count reaches their move index. It keeps at most
	/// one entry per AnimateObject reference.
	/// </summary>
	private System.Collections.Generic.List<NetworkConfirmAnimationEntry>	m_NetworkConfirmAnimationList = new System.Collections.Generic.List<NetworkConfirmAnimationEntry>();

	/// <summary>
	/// Pairs an animated object with the move index whose confirmation releases it.
	/// </summary>
	public class NetworkConfirmAnimationEntry
	{
		public AnimateObject			m_AnimateObject;
		public uint						m_MoveIndex;
	}

	/// <summary>
	/// Single die instance shared by every delirium event. It is created lazily and then kept,
	/// parented to this manager.
	/// </summary>
	private GameObject						m_DeliriumDie										= null;

	/// <summary>
	/// Must run before events flow; a null buffer is ignored and registers nothing. Each handler
	/// receives a pointer to the raw event struct plus a feedback object it can use to break the
	/// update loop.
	/// </summary>
	public void RegisterEventHandlers( GameEventBuffer game_event_buffer )
	{
		if ( game_event_buffer == null )
		{
			return;
		}

		game_event_buffer.RegisterEventHandler( (uint)GameEvent.EVENT_TYPE.OutputEventAnimationCard,			HandleEventAnimationCard );
		game_event_buffer.RegisterEventHandler( (uint)GameEvent.EVENT_TYPE.OutputEventAnimationResource,		HandleEventAnimationResource );
		game_event_buffer.RegisterEventHandler( (uint)GameEvent.EVENT_TYPE.OutputEventAnimationDeliriumDie,		HandleEventAnimationDeliriumDie );
		game_event_buffer.RegisterEventHandler( (uint)GameEvent.EVENT_TYPE.DeliriumResult,						HandleEventDeliriumResult );
	}
	
	/// <summary>
	/// Registers the die's locator under k_animLocationDeliriumDie, keyed by the die's instance id,
	/// so die animations and resource tokens can target it. It does nothing before the die exists;
	/// GetDeliriumDieFromInstanceID calls it right after creating the die.
	/// </summary>
	public void RebuildAnimationManager()
	{
		if ( m_DeliriumDie != null )
		{
			AscensionDeliriumDie delirium_die_script = m_DeliriumDie.GetComponent<AscensionDeliriumDie>();
			AnimationLocator delirium_die_locator = m_DeliriumDie.GetComponent<AnimationLocator>();
			if ( delirium_die_script != null && delirium_die_locator != null )
			{
				SetAnimationLocator( k_animLocationDeliriumDie, delirium_die_script.GetDeliriumDieInstanceID(), delirium_die_locator );
			}
		}
	}

	/// <summary>
	/// Speed multiplier for card motion, built from Option_AnimationSpeed clamped to 0..2: a linear
	/// 0.75..3.25 ramp plus an extra boost above 1.334. Examples: 0 gives 0.75, 1.0 gives 2.0, and
	/// 2.0 gives 3.25 + (2.0 - 1.334) * 1.5 ≈ 4.25.
	/// </summary>
	public void SetAnimationRatesCard(
		AnimateObject	animate_object
	)
	{
		float animation_speed = PlayerPrefs.GetFloat( "Option_AnimationSpeed", 1.0f );
		float mult = Mathf.Clamp( animation_speed, 0.0f, 2.0f );
		mult = (mult * 1.25f) + 0.75f;
		// Clamping from below at 1.334 makes this term zero for every setting up to 1.334, so the
		// boost only applies at the fast end.
		float mult2 = Mathf.Clamp( animation_speed, 1.334f, 2.0f );
		mult += (mult2 - 1.334f) * 1.5f;
		animate_object.SetAnimateMovementRateXY( k_AnimationMovementRateXY * mult );
		animate_object.SetAnimateMovementRateZ( k_AnimationMovementRateZ * mult );
		animate_object.SetAnimateRotationRate( k_AnimationRotationRate * mult );
		animate_object.SetAnimateScaleRate( k_AnimationScaleRate * mult );
		animate_object.SetAnimateInternalRotationRate( k_AnimationInternalRotationRate * mult );
	}

	/// <summary>
	/// Same linear ramp as cards without the fast-end boost: 0.75 at speed 0, 2.0 at 1.0, 3.25 at
	/// 2.0.
	/// </summary>
	public void SetAnimationRatesResource(
		AnimateObject	animate_object
	)
	{
		float animation_speed = PlayerPrefs.GetFloat( "Option_AnimationSpeed", 1.0f );
		float mult = Mathf.Clamp( animation_speed, 0.0f, 2.0f );
		mult = (mult * 1.25f) + 0.75f;
		animate_object.SetAnimateMovementRateXY( k_AnimationMovementRateXY * mult );
		animate_object.SetAnimateMovementRateZ( k_AnimationMovementRateZ * mult );
		animate_object.SetAnimateRotationRate( k_AnimationRotationRate * mult );
		animate_object.SetAnimateScaleRate( k_AnimationScaleRate * mult );
		animate_object.SetAnimateInternalRotationRate( k_AnimationInternalRotationRate * mult );
	}
	
	/// <summary>
	/// The die uses a much flatter ramp: 0.5 at speed 0, 0.75 at 1.0 and 1.0 at 2.0, so even the
	/// fastest setting only reaches the base rates.
	/// </summary>
	public void SetAnimationRatesDeliriumDie(
	AnimateObject	animate_object
)
	{
		float animation_speed = PlayerPrefs.GetFloat( "Option_AnimationSpeed", 1.0f );
		float mult = Mathf.Clamp( animation_speed, 0.0f, 2.0f );
		mult = (mult * 0.25f) + 0.5f;
		animate_object.SetAnimateMovementRateXY( k_AnimationMovementRateXY * mult );
		animate_object.SetAnimateMovementRateZ( k_AnimationMovementRateZ * mult );
		animate_object.SetAnimateRotationRate( k_AnimationRotationRate * mult );
		animate_object.SetAnimateScaleRate( k_AnimationScaleRate * mult );
		animate_object.SetAnimateInternalRotationRate( k_AnimationInternalRotationRate * mult );
	}

	/// <summary>
	/// Card ramp multiplied by 1.5, so a returning drag object moves faster than a normal card
	/// move: 3.0 at the default speed of 1.0.
	/// </summary>
	public override void SetAnimationRatesReturnDragObject(
		AnimateObject	animate_object
	)
	{
		float animation_speed = PlayerPrefs.GetFloat( "Option_AnimationSpeed", 1.0f );
		float mult = Mathf.Clamp( animation_speed, 0.0f, 2.0f );
		mult = (mult * 1.25f) + 0.75f;
		float mult2 = Mathf.Clamp( animation_speed, 1.334f, 2.0f );
		mult += (mult2 - 1.334f) * 1.5f;
		mult *= 1.5f;
		animate_object.SetAnimateMovementRateXY( k_AnimationMovementRateXY * mult );
		animate_object.SetAnimateMovementRateZ( k_AnimationMovementRateZ * mult );
		animate_object.SetAnimateRotationRate( k_AnimationRotationRate * mult );
		animate_object.SetAnimateScaleRate( k_AnimationScaleRate * mult );
		animate_object.SetAnimateInternalRotationRate( k_AnimationInternalRotationRate * mult );
	}

	/// <summary>
	/// Interpolates from max_time toward min_time as the speed setting rises; mult is the clamped
	/// setting halved into 0..1. Example with (0.4, 2.0): speed 0 gives 2.0, speed 1.0 gives 2.0 +
	/// (0.4 - 2.0) * 0.5 = 1.2, and speed 2.0 gives 0.4.
	/// </summary>
	public float AdjustAnimationPauseTime(
		float		min_time,
		float		max_time
	)
	{
		float animation_speed = PlayerPrefs.GetFloat( "Option_AnimationSpeed", 1.0f );
		float mult = Mathf.Clamp( animation_speed, 0.0f, 2.0f );
		mult *= 0.5f;
		float anim_time = max_time + (min_time - max_time) * mult;
		return (anim_time);
	}

	/// <summary>
	/// Releases confirmed entries from the pending list before the base class update runs.
	/// </summary>
	protected override void Update()
	{
		if ( m_NetworkConfirmAnimationList != null && m_NetworkConfirmAnimationList.Count > 0 )
		{
			// Read once per call; an entry is released when this count has reached its move index.
			uint current_confirm_count = AscensionLib.GetCurrentGameNetworkConfirmCount();
			// Walks backwards so RemoveAt does not shift entries that are still to be visited.
			for ( int index = m_NetworkConfirmAnimationList.Count - 1 ; index >= 0 ; index-- )
			{
				NetworkConfirmAnimationEntry entry = m_NetworkConfirmAnimationList[ index ];
				if ( current_confirm_count >= entry.m_MoveIndex )
				{
					if ( entry.m_AnimateObject != null )
					{
						// Balances the IncrementDontUpdateInternalRotation done when the entry was
						// added, so the object's internal rotation is held only while its entry
						// exists.
						entry.m_AnimateObject.DecrementDontUpdateInternalRotation();
					}
					m_NetworkConfirmAnimationList.RemoveAt( index );
				}
			}
			// The wait flag drops only after every pending entry is confirmed, which ends the
			// pause reported by PauseForAnimationManager.
			if ( m_bWaitForAnimationConfirmation && m_NetworkConfirmAnimationList.Count == 0 )
			{
				m_bWaitForAnimationConfirmation = false;
			}
		}
		base.Update();
	}
	
	/// <summary>
	/// Holds animateObject until the game's confirm count reaches moveIndex, and ignores indexes
	/// that are already confirmed. A second call for the same object only raises its index, never
	/// lowers it, and does not increment again. Each entry therefore owns exactly one increment,
	/// which Update undoes.
	/// </summary>
	private void AddNetworkConfirmAnimation(
		AnimateObject			animateObject,
		uint					moveIndex
	)
	{
		uint current_confirm_count = AscensionLib.GetCurrentGameNetworkConfirmCount();
		if ( current_confirm_count >= moveIndex )
		{
			return;
		}
		foreach ( NetworkConfirmAnimationEntry entry_check in m_NetworkConfirmAnimationList )
		{
			if ( entry_check.m_AnimateObject == animateObject )
			{
				if ( moveIndex > entry_check.m_MoveIndex )
				{
					entry_check.m_MoveIndex = moveIndex;
				}
				return;
			}
		}
		
		// A null object still gets an entry, which keeps the list non-empty and so can hold the
		// wait flag, but it has nothing to increment or later decrement.
		if ( animateObject != null )
		{
			animateObject.IncrementDontUpdateInternalRotation();
		}
		
		NetworkConfirmAnimationEntry entry = new NetworkConfirmAnimationEntry();
		entry.m_AnimateObject = animateObject;
		entry.m_MoveIndex = moveIndex;
		m_NetworkConfirmAnimationList.Add( entry );
	}
	
	/// <summary>
	/// Returns whether a wait was armed. With nothing pending it returns false and leaves the flag
	/// unchanged.
	/// </summary>
	public bool AddWaitForAnimationConfirmation(
	)
	{
		if ( m_NetworkConfirmAnimationList.Count > 0 )
		{
			m_bWaitForAnimationConfirmation = true;
			return ( true );
		}
		return ( false );
	}

	/// <summary>
	/// Pauses while confirmations are awaited or the base class asks for a pause.
	/// </summary>
	public override bool PauseForAnimationManager()
	{
		return ( m_bWaitForAnimationConfirmation || base.PauseForAnimationManager() );
	}

	/// <summary>
	/// Takes ownership of card_object as the pending-draw placeholder, destroying any earlier one.
	/// Passing null just destroys the old placeholder.
	/// </summary>
	public void SetPendingCardDraw(
		GameObject		card_object
	)
	{
		if ( m_PendingCardDraw != null )
		{
			Destroy( m_PendingCardDraw );
		}
		m_PendingCardDraw = card_object;
	}

	/// <summary>
	/// Plays one card animation. It filters out events meant for another player and prepares the
	/// card object for special hints (temporary copies, copies spawned at another card, lifebound
	/// copies, portal reveals, the pending draw). It then adjusts ids and flags for cards in play
	/// and sets glow and callbacks. Finally it starts an announce move followed by a queued move, a
	/// two-leg move into the void, or a single move; if every start fails, the card is deactivated.
	/// </summary>
	private void HandleEventAnimationCard( System.IntPtr event_buffer, GameEventFeedback event_feedback )
	{
		GameEvent.OutputEventAnimationCard animate_card_event = (GameEvent.OutputEventAnimationCard)Marshal.PtrToStructure( event_buffer, typeof( GameEvent.OutputEventAnimationCard ) );

		int					animation_source_location			= (int)animate_card_event.animation_source_location;
		int					animation_source_instance_id		= (int)animate_card_event.animation_source_instance_id;
		int					animation_destination_location		= (int)animate_card_event.animation_destination_location;
		int					animation_destination_instance_id	= (int)animate_card_event.animation_destination_instance_id;

		int local_player_id = 0;
		if ( m_AscensionGame != null )
		{
			local_player_id = m_AscensionGame.GetLocalPlayerInstanceID();
		}
		
		//	only animate for the included player
		if ( (animate_card_event.animation_event_hint & k_animHintAnnounceMask) == k_animHintIncludePlayer
			&& animate_card_event.animation_extra_data != local_player_id )
		{
			// With the include-player hint, animation_extra_data names the one player who sees the
			// animation; every other client drops the event.
			return;
		}
		
		if ( m_CardManager == null )
		{
			return;
		}
		bool					is_instance							= false;
		// A failed lookup is logged and the event dropped, so nothing later in this method has to
		// handle a missing card.
		GameObject card_object = m_CardManager.GetCardFromInstanceID( (int)animate_card_event.card_instance_id, true );
		if ( card_object == null )
		{
			Debug.LogError( "   OutputEventAnimationCard cardinstance not found: " + animate_card_event.card_instance_id );
			return;
		}

		//	copy the card and animate that instead of the original card
		if ( (animate_card_event.animation_event_hint & k_animHintAnnounceMask) == k_animHintAnnounceDefeatCultist )
		{
			// The defeat-cultist hint animates a temporary copy placed exactly over the real card,
			// and the real card goes to limbo if it was showing. is_instance then flags the copy
			// with SetDestroyAfterAnimation on the non-monster void path and the default path.
			GameObject copied_card_object = m_CardManager.CreateTemporaryCardFromInstanceID( (int)animate_card_event.card_instance_id );
			if ( copied_card_object != null )
			{
				copied_card_object.transform.SetParent( card_object.transform.parent, false );
				copied_card_object.transform.position = card_object.transform.position;
				copied_card_object.transform.rotation = card_object.transform.rotation;
				copied_card_object.transform.localScale = card_object.transform.localScale;
				copied_card_object.SetActive( true );
				if ( card_object.activeInHierarchy )
				{
					AscensionCard	ascension_card_from_script = card_object.GetComponent<AscensionCard>();
					if ( ascension_card_from_script != null )
					{
						m_CardManager.PlaceCardInCardLimbo( ascension_card_from_script );
					}
				}
				card_object = copied_card_object;
				is_instance = true;
			}
		}
		else if ( (animate_card_event.animation_event_hint & k_animHintAnnounceMask) == k_animHintCopyCard )
		{
			// Copy-card hint: when the card is not yet showing, it is spawned at the card named by
			// animation_extra_data, at that card's scale and 0.1 above its height.
			float draw_card_scale = 1.0f;
			if ( !card_object.activeInHierarchy )
			{
				GameObject from_card_object = m_CardManager.GetCardFromInstanceID( (int)animate_card_event.animation_extra_data, false );
				if ( from_card_object != null )
				{
					card_object.transform.SetParent( from_card_object.transform.parent, false );
					card_object.transform.position = from_card_object.transform.position;
					card_object.transform.rotation = from_card_object.transform.rotation;
					
					AnimateObject animate_object = card_object.GetComponent<AnimateObject>();
					AnimateObject from_animate_object = from_card_object.GetComponent<AnimateObject>();
					if ( animate_object != null && from_animate_object != null )
					{
						float scale = from_animate_object.GetCurrentScale() * draw_card_scale;
						animate_object.SetCurrentScale( scale );
						animate_object.SetTargetScale( scale );
						animate_object.SetAnimateCurrentHeight( from_animate_object.GetAnimateCurrentHeight() + 0.1f );
					}
					
					card_object.SetActive( true );
				}
			}
		}
		else if ( (animate_card_event.animation_event_hint & k_animHintAnnounceMask) == k_animHintCopyLifeboundCard )
		{
			// Lifebound copy: same spawn-at-source setup, but the source is looked up in the
			// game's lifebound list and then moved to limbo, leaving only the copy on screen.
			float draw_card_scale = 1.0f;
			if ( !card_object.activeInHierarchy && m_AscensionGame != null )
			{
				AscensionCard lifebound_card = m_AscensionGame.FindCardInLifeboundList( (int)animate_card_event.animation_extra_data );
				if ( lifebound_card != null )
				{
					card_object.transform.SetParent( lifebound_card.transform.parent, false );
					card_object.transform.position = lifebound_card.transform.position;
					card_object.transform.rotation = lifebound_card.transform.rotation;
					AnimateObject animate_object = card_object.GetComponent<AnimateObject>();
					AnimateObject from_animate_object = lifebound_card.GetComponent<AnimateObject>();
					if ( animate_object != null && from_animate_object != null )
					{
						float scale = from_animate_object.GetCurrentScale() * draw_card_scale;
						animate_object.SetCurrentScale( scale );
						animate_object.SetTargetScale( scale );
						animate_object.SetAnimateCurrentHeight( from_animate_object.GetAnimateCurrentHeight() + 0.1f );
					}
					if ( m_CardManager != null )
					{
						m_CardManager.PlaceCardInCardLimbo( lifebound_card );
					}
					card_object.SetActive( true );
				}
			}
		}
		else if ( (animate_card_event.animation_event_hint & k_animHintAnnounceMask) == k_animHintRevealPortal )
		{
			// A portal reveal spawns the card at one fifth of the source's scale; for example, a
			// source at scale 1.0 yields 0.2.
			float draw_card_scale = 0.2f;
			if ( !card_object.activeInHierarchy )
			{
				GameObject from_card_object = m_CardManager.GetCardFromInstanceID( (int)animate_card_event.animation_extra_data, false );
				if ( from_card_object != null )
				{
					card_object.transform.SetParent( from_card_object.transform.parent, false );
					card_object.transform.position = from_card_object.transform.position;
					card_object.transform.rotation = from_card_object.transform.rotation;
					
					AnimateObject animate_object = card_object.GetComponent<AnimateObject>();
					AnimateObject from_animate_object = from_card_object.GetComponent<AnimateObject>();
					if ( animate_object != null && from_animate_object != null )
					{
						float scale = from_animate_object.GetCurrentScale() * draw_card_scale;
						animate_object.SetCurrentScale( scale );
						animate_object.SetTargetScale( scale );
						animate_object.SetAnimateCurrentHeight( from_animate_object.GetAnimateCurrentHeight() + 0.1f );
					}
					
					card_object.SetActive( true );
				}
			}
		}
		
		AscensionCard ascension_card = card_object.GetComponent<AscensionCard>();
		AnimateObject animate_card = card_object.GetComponent<AnimateObject>();

		//	player card draw edge case
		if ( m_PendingCardDraw != null && animation_source_location == k_animLocationPlayerDeck && animation_source_instance_id == local_player_id )
		{
			// A move out of the local player's deck takes over the pending draw placeholder. The
			// real card inherits the placeholder's parent, pose and scale, and the placeholder is
			// destroyed, so only one of them stays on screen.
			card_object.transform.SetParent( m_PendingCardDraw.transform.parent, false );
			card_object.transform.position = m_PendingCardDraw.transform.position;
			card_object.transform.rotation = m_PendingCardDraw.transform.rotation;
			card_object.SetActive( true );
			AscensionCard ascension_card_from_script = m_PendingCardDraw.GetComponent<AscensionCard>();
			if ( ascension_card_from_script != null )
			{
				ascension_card.ShowFullCard( -1.0f );
				ascension_card.DisplayCardBack( true, true );
			}
			AnimateObject animate_object = m_PendingCardDraw.GetComponent<AnimateObject>();
			if ( animate_object != null )
			{
				animate_card.SetTargetScale( animate_object.GetTargetScale() );
				animate_card.SetCurrentScale( animate_object.GetCurrentScale() );
			}
			Destroy( m_PendingCardDraw );
			m_PendingCardDraw = null;
		}
		
		//	default speed of client animations
		float speed = 0.03f;

		//	default final pause
		float end_pause = 0.08f;
		// Accumulates flags for the first leg. ForceToStart may be added below and is cleared
		// again before an announce's second leg.
		uint animation_flags = 0;

		AscensionCardInPlay source_card_in_play = null;
		AscensionCardInPlay destination_card_in_play = null;

		// Cards in play are addressed by a card-in-play id. When the owner is another player, the
		// id is swapped for the owner's id before locator lookup.
		if ( animation_source_location == k_animLocationPlayerInPlay 
			|| animation_source_location == k_animLocationPlayerConstructs 
			|| animation_source_location == k_animLocationUnderPlayerConstructs )
		{
			if ( m_AscensionGame != null )
			{
				source_card_in_play = m_AscensionGame.GetCardInPlay( animation_source_instance_id );
				if ( source_card_in_play != null && source_card_in_play.GetOwnerInstanceID() != local_player_id )
				{
					animation_source_instance_id = source_card_in_play.GetOwnerInstanceID();
					//	construct in info panel edge case,  animate it in the info panel, not the displayed player board
					AscensionAnimationLocator source_card_locator = source_card_in_play.GetCardLocator();
					// ForceToStart is added only when the card sits directly under that
					// card-in-play's own locator transform.
					if ( source_card_locator != null && animate_card.transform.parent == source_card_locator.transform )
					{
						animation_flags |= k_AnimationFlagForceToStart;
					}
				}
			}
		}
		if ( animation_destination_location == k_animLocationPlayerInPlay  
			|| animation_destination_location == k_animLocationPlayerConstructs 
			|| animation_destination_location == k_animLocationUnderPlayerConstructs )
		{
			if ( m_AscensionGame != null )
			{
				destination_card_in_play = m_AscensionGame.GetCardInPlay( animation_destination_instance_id );
				if ( destination_card_in_play != null && destination_card_in_play.GetOwnerInstanceID() != local_player_id )
				{
					animation_destination_instance_id = destination_card_in_play.GetOwnerInstanceID();
				}
				// A card moving under a construct is recorded on that construct through
				// SetUnderCard before the move starts, whoever owns it.
				if ( destination_card_in_play != null && animation_destination_location == k_animLocationUnderPlayerConstructs )
				{
					destination_card_in_play.SetUnderCard( ascension_card );
				}
			}
		}
		
		//	resolve-fate cards are placed in limbo once they reach the center row
		if ( animation_destination_location == k_animLocationCenterRow
			&& ( (animate_card_event.card_instance_id & ( 15 << 12 )) == SelectionHint.ID_OFFSET_RESOLVE_FATE_CARD ) )
		{
			animate_card.AddOnEndAnimationCallback( PlaceCardInLimboOnAnimEndCallback );
		}
		else if ( ( animate_card_event.animation_event_hint & k_animHintFlagsHideCardOnAnimEnd ) != 0 )
		{
			// The hide flag uses the same callback in an else branch, so the callback is added at
			// most once per event.
			animate_card.AddOnEndAnimationCallback( PlaceCardInLimboOnAnimEndCallback );
		}

		if ( ascension_card != null )
		{
			// effect_type 0 clears any glow override. Values 1 to 12 pick their table color, and
			// anything larger uses entry 0.
			if ( animate_card_event.effect_type > 0 )
			{
				if ( animate_card_event.effect_type < m_CardEffectColor.Length )
				{
					ascension_card.SetGlowOverride( true, m_CardEffectColor[animate_card_event.effect_type] );
				}
				else
				{
					ascension_card.SetGlowOverride( true, m_CardEffectColor[0] );
				}
			}
			else
			{
				ascension_card.SetGlowOverride( false, Color.white );
			}
		}
		
		if ( animate_card_event.effect_type == k_cardEffectFate )
		{
			animation_flags |= k_AnimationFlagEffectFate;
		}
		
		// Async effect: the card is marked with SetDoNotPutInVoid. When it leaves the local
		// player's hand, its start is moved to the void locator with id 0.
		if ( animate_card_event.effect_type == k_cardEffectAsync )
		{
			ascension_card.SetDoNotPutInVoid( true );
			if ( animation_source_location == k_animLocationPlayerHand 
				&& m_AscensionGame != null
				&& animation_source_instance_id == m_AscensionGame.GetLocalPlayerInstanceID() )
			{
				animation_source_location = k_animLocationVoid;
				animation_source_instance_id = 0;
			}
		}


		// Draw and reveal moves are held until the next move index is confirmed, so
		// AddWaitForAnimationConfirmation can then pause on them.
		if ( animate_card_event.effect_type == k_cardEffectDraw || animate_card_event.effect_type == k_cardEffectReveal )
		{
			AddNetworkConfirmAnimation( animate_card, AscensionLib.GetCurrentGameNextMoveIndex() );
		}

		//	announce cards
		int announce_location = 0;
		// Each check below compares a single hint value, so normally only one of them matches. The
		// chosen category and id become the target of the first leg.
		int announce_instance_id = 0;
		// The center-row announce applies only when another player is named in extra data, and
		// only to moves from the center row, kingdom stack or portal deck; other sources get no
		// announce.
		if ( (animate_card_event.animation_event_hint & k_animHintAnnounceMask) == k_animHintAnnounceCenterRow 
			&& animate_card_event.animation_extra_data != local_player_id )
		{
			if ( animation_source_location == k_animLocationCenterRow )
			{
				announce_location = k_animLocationAnnounceCenterRow;
				announce_instance_id = animation_source_instance_id;
			}
			else if ( animation_source_location == k_animLocationKingdomStack )
			{
				announce_location = k_animLocationAnnounceKingdomStack;
				announce_instance_id = animation_source_instance_id;
			}
			else if ( animation_source_location == k_animLocationPortalDeck )
			{
				announce_location = k_animLocationAnnouncePortalDeck;
				announce_instance_id = animation_source_instance_id;
			}
		}
		
		// && binds before ||, so a voluntary discard is announced only for other players, while an
		// involuntary discard is announced even for the local player. Both use the discarding
		// player's id from extra data.
		if ( (animate_card_event.animation_event_hint & k_animHintAnnounceMask) == k_animHintAnnounceDiscard 
			&& animate_card_event.animation_extra_data != local_player_id
			|| (animate_card_event.animation_event_hint & k_animHintAnnounceMask) == k_animHintAnnounceDiscardInvoluntary )
		{
			announce_location = k_animLocationAnnouncePlayerDiscard;
			announce_instance_id = (int)animate_card_event.animation_extra_data;
		}
		if ( (animate_card_event.animation_event_hint & k_animHintAnnounceMask) == k_animHintAnnouncePlayConstruct 
			&& animate_card_event.animation_extra_data != local_player_id )
		{
			announce_location = k_animLocationAnnouncePlayerConstruct;
			announce_instance_id = (int)animate_card_event.animation_extra_data;
		}
		if ( (animate_card_event.animation_event_hint & k_animHintAnnounceMask) == k_animHintAnnounceUseConstruct 
			&& animate_card_event.animation_extra_data != local_player_id )
		{
			announce_location = k_animLocationAnnouncePlayerConstruct;
			announce_instance_id = (int)animate_card_event.animation_extra_data;
		}
		// Reveal and available-temple announces both use the shared reveal spot with id 0; the
		// temple one is shown to every player.
		if ( (animate_card_event.animation_event_hint & k_animHintAnnounceMask) == k_animHintAnnounceReveal 
			&& animate_card_event.animation_extra_data != local_player_id )
		{
			announce_location = k_animLocationAnnounceReveal;
			announce_instance_id = 0;
		}
		if ( (animate_card_event.animation_event_hint & k_animHintAnnounceMask) == k_animHintAnnounceAvailableTemple )
		{
			announce_location = k_animLocationAnnounceReveal;
			announce_instance_id = 0;
		}
		// Steal-temple announces at the losing player's discard spot. source_card_in_play is set
		// only for in-play and construct sources, so other sources get no announce here.
		if ( (animate_card_event.animation_event_hint & k_animHintAnnounceMask) == k_animHintAnnounceStealTemple
			&& source_card_in_play != null )
		{
			int temple_owner_instance_id = source_card_in_play.GetOwnerInstanceID();
			if ( temple_owner_instance_id != local_player_id )
			{
				announce_location = k_animLocationAnnouncePlayerDiscard;
				announce_instance_id = temple_owner_instance_id;
			}
		}
		if ( announce_location != k_animLocationNone )
		{
			// UpdateAnnouncementPosition runs on the announce locator before StartAnimation
			// targets it.
			AnimationLocator announce_locator = GetAnimationLocator( announce_location, announce_instance_id );
			if ( announce_locator != null )
			{
				AnnouncementLocator announce_locator_script = announce_locator.GetComponent<AnnouncementLocator>();
				if ( announce_locator_script != null )
				{
					announce_locator_script.UpdateAnnouncementPosition();
				}
			}
			// Hold time at the announce spot: 2.0 at speed 0, 1.2 at 1.0, 0.4 at 2.0.
			float announce_pause = AdjustAnimationPauseTime( 0.4f, 2.0f );
			if ( StartAnimation( animate_card, 
				animation_source_location, animation_source_instance_id, 
				announce_location, announce_instance_id,
				animation_flags, Vector3.zero,
				speed, announce_pause, true ) )
			{
			//	break from update loop while we announce
				if ( event_feedback != null )
				{
					event_feedback.bBreakFromUpdateLoop = true;
				}
				// Clears ForceToStart so it applies only to the leg into the announce spot. The
				// into-void branch passes the remaining flags to its queued leg; the other branch
				// passes none.
				animation_flags &= ~k_AnimationFlagForceToStart;
			
				SetAnimationRatesCard( animate_card );
				if ( ( animate_card_event.animation_event_hint & k_animHintFlagsAnimateIntoVoid ) != 0 )
				{
					// Into-void after an announce: a leg from the announce spot to the destination
					// with a 0.2 pause, then a final leg to the destination's id plus one.
					QueueAnimation( animate_card, announce_location, announce_instance_id, animation_destination_location, animation_destination_instance_id, animation_flags, Vector3.zero, 0.0f, 0.2f );
					QueueAnimation( animate_card, animation_destination_location, animation_destination_instance_id, animation_destination_location, animation_destination_instance_id + 1, 0, Vector3.zero, 0.0f, 0.0f );
				}
				else
				{
					QueueAnimation( animate_card, announce_location, announce_instance_id, animation_destination_location, animation_destination_instance_id, 0, Vector3.zero, 0.0f, end_pause );
				}
				// Returning here skips the void and default starts below. When the announce
				// StartAnimation fails, the announce is dropped and the card falls through to
				// them.
				return;
			}
		}
	//	animations into the void
		if ( ( animate_card_event.animation_event_hint & k_animHintFlagsAnimateIntoVoid ) != 0 )
		{
			// Monsters go to instance offsets +2 and then +3 instead of the destination itself and
			// then +1.
			if ( ascension_card != null && ascension_card.GetCardType() == (int)AscensionCard.Type.Monster )
			{
				if ( StartAnimation( animate_card,
					animation_source_location, animation_source_instance_id,
					animation_destination_location, animation_destination_instance_id + 2, animation_flags, Vector3.zero,
					speed, 0.2f, true ) )
				{
					SetAnimationRatesCard( animate_card );
					// The queued leg names the plain destination as its start and the +3 slot as
					// its end, after the 0.2 pause set on the first leg.
					QueueAnimation( animate_card, animation_destination_location, animation_destination_instance_id, animation_destination_location, animation_destination_instance_id + 3, 0, Vector3.zero, 0.0f, 0.0f );
					return;
				}
			}
			else
			{
				// Non-monsters land on the destination itself and then move on to its id plus one.
				// A temporary copy is flagged with SetDestroyAfterAnimation.
				if ( StartAnimation( animate_card,
					animation_source_location, animation_source_instance_id,
					animation_destination_location, animation_destination_instance_id, animation_flags, Vector3.zero,
					speed, 0.2f, true ) )
				{
					SetAnimationRatesCard( animate_card );
					if ( is_instance )
					{
						animate_card.SetDestroyAfterAnimation();
					}
					QueueAnimation( animate_card, animation_destination_location, animation_destination_instance_id, animation_destination_location, animation_destination_instance_id + 1, 0, Vector3.zero, 0.0f, 0.0f );
					return;
				}
			}
		}

	//	default for moving cards, location including end of animation pauses
		if ( StartAnimation( animate_card, 
			animation_source_location, animation_source_instance_id,
			animation_destination_location, animation_destination_instance_id,
			animation_flags, Vector3.zero,
			speed, end_pause, true ) )
		{
			// Rates are set only after a successful start, using the default speed and end_pause
			// declared above.
			SetAnimationRatesCard( animate_card );
			if ( is_instance )
			{
				animate_card.SetDestroyAfterAnimation();
			}
			return;
		}
		
		// Reached only when no start succeeded; the card object is deactivated.
		card_object.SetActive( false );
	}

	/// <summary>
	/// Forwards the event's fields to StartAnimationResource and asks the update loop to break only
	/// when a token actually started.
	/// </summary>
	private void HandleEventAnimationResource( System.IntPtr event_buffer, GameEventFeedback event_feedback )
	{
		GameEvent.OutputEventAnimationResource animate_resource_event = (GameEvent.OutputEventAnimationResource)Marshal.PtrToStructure( event_buffer, typeof( GameEvent.OutputEventAnimationResource ) );

		if ( StartAnimationResource( animate_resource_event.animation_type, (int)animate_resource_event.extra_data, (int)animate_resource_event.animation_source_location, (int)animate_resource_event.animation_source_instance_id, (int)animate_resource_event.animation_destination_location, (int)animate_resource_event.animation_destination_instance_id, (int)animate_resource_event.animation_card_instance_id ) )
		{
			//	break from update loop while we animate
			if ( event_feedback != null )
			{
				event_feedback.bBreakFromUpdateLoop = true;
			}
		}
		
	}

	/// <summary>
	/// Launches one token for resource_type carrying the whole resource_count, from a resolved
	/// source object to a placeholder parented under a resolved destination. Returns true when a
	/// token started. Returns false for card-type or unknown types, an unassigned prefab, an
	/// unresolvable source or destination, or a failed start.
	/// </summary>
	public bool StartAnimationResource(
		uint			resource_type,
		int				resource_count,
		int				anim_source_location,
		int				anim_source_instance_id,
		int				anim_destination_location,
		int				anim_destination_instance_id,
		int				animation_card_instance_id
	)
	{
		GameObject animate_resource_prefab = null;
		
		switch ( resource_type )
		{
			case k_animationTypeRune: 			animate_resource_prefab = m_AnimateRuneTokenPrefab; break;
			case k_animationTypeRuneMechana:	animate_resource_prefab = m_AnimateRuneMechanaTokenPrefab; break;
			case k_animationTypePower:			animate_resource_prefab = m_AnimatePowerTokenPrefab; break;
			case k_animationTypeHonor:			animate_resource_prefab = m_AnimateHonorTokenPrefab; break;
			case k_animationTypeEnergy:			animate_resource_prefab = m_AnimateEnergyTokenPrefab; break;
			case k_animationTypeInsight:		animate_resource_prefab = m_AnimateInsightTokenPrefab; break;
			case k_animationTypeTempleLife:		animate_resource_prefab = m_AnimateTempleLifeTokenPrefab; break;
			case k_animationTypeTempleDeath:	animate_resource_prefab = m_AnimateTempleDeathTokenPrefab; break;
		}
		
		// Types without a prefab case (1, and anything above 9) and unassigned prefabs stop here.
		if ( animate_resource_prefab == null )
		{
			return ( false );
		}

		// Tokens keep scale 1.0 for the whole move; only the height changes, from source_height to
		// destination_height.
		float source_scale = 1.0f;
		float destination_scale = 1.0f;
		float source_height = 0.0f;
		float destination_height = 0.0f;
		
		GameObject source_card_object = null;
		
		//	special cases outside of animation manager built-in locators
		if ( anim_source_location == k_animLocationNone )
		{
			// With no locator category, id 0 means the shared token spot for this resource type.
			// Any other id is tried, in order, as a player, the honor pool (honor only), a card, a
			// card in play or ability, and the delirium die.
			if ( anim_source_instance_id == 0 )
			{
				if ( m_AnimateTokenDestinations != null && resource_type < m_AnimateTokenDestinations.Length )
				{
					source_card_object = m_AnimateTokenDestinations[ resource_type ];
					if ( source_card_object != null )
					{
						source_height = 1.1f;
					}
				}
			}
			else
			{
				if ( m_AscensionGame != null )
				{
					PlayerDisplay source_display = m_AscensionGame.GetPlayerDisplayByInstanceID( anim_source_instance_id );
					if ( source_display != null )
					{
						source_card_object = source_display.GetResourceLocation( resource_type );
						if ( source_card_object != null )
						{
							// The local player's resource spot uses height 1.1; another player's
							// uses 4.5.
							source_height = anim_source_instance_id == m_AscensionGame.GetLocalPlayerInstanceID() ? 1.1f : 4.5f;
						}
					}
				}
				//	special case for honor resource gain, pulling from honor token pool
				if ( source_card_object == null )
				{
					if ( resource_type == k_animationTypeHonor 
						&& m_AnimateTokenDestinations != null && resource_type < m_AnimateTokenDestinations.Length )
					{
						source_card_object = m_AnimateTokenDestinations[ resource_type ];
						if ( source_card_object != null )
						{
							source_height = 1.1f;
						}
					}
					if ( source_card_object == null && m_CardManager != null )
					{
						source_card_object = m_CardManager.GetCardFromInstanceID( anim_source_instance_id, false );
						if ( source_card_object != null )
						{
							AnimateObject animate_object = source_card_object.GetComponent<AnimateObject>();
							if ( animate_object != null )
							{
								source_height = animate_object.GetAnimateCurrentHeight() + 0.1f;
							}
						}
					}
					//	check in case this is a card in play driving this animation
					if ( source_card_object == null && m_AscensionGame != null )
					{
						// The id is tried as a card-in-play id first, then as an ability id; the
						// source card of whichever matches is used.
						AscensionCardInPlay card_in_play = m_AscensionGame.GetCardInPlay( anim_source_instance_id );
						if ( card_in_play == null )
						{
							card_in_play = m_AscensionGame.GetCardInPlayByAbilityInstanceID( anim_source_instance_id );
						}
						if ( card_in_play != null )
						{
							CardObject animated_card = card_in_play.GetSourceCard();
							if ( animated_card != null )
							{
								source_card_object = animated_card.gameObject;
								if ( source_card_object != null )
								{
									AnimateObject animate_object = source_card_object.GetComponent<AnimateObject>();
									if ( animate_object != null )
									{
										source_height = animate_object.GetAnimateCurrentHeight() + 0.1f;
									}
								}
							}
						}
					}
					
					// Last fallback is the die, and only when its stored instance id equals the
					// source id.
					if ( source_card_object == null && m_DeliriumDie != null )
					{
						AscensionDeliriumDie delirium_die_script = m_DeliriumDie.GetComponent<AscensionDeliriumDie>();
						if ( delirium_die_script != null && delirium_die_script.GetDeliriumDieInstanceID() == anim_source_instance_id )
						{
							source_card_object = m_DeliriumDie;

							AnimateObject animate_object = source_card_object.GetComponent<AnimateObject>();
							if ( animate_object != null )
							{
								source_height = animate_object.GetAnimateCurrentHeight() + 0.1f;
							}
						}
					}
				}
			}
		}
		// When GetAnimationLocator finds a locator, its object and height replace any special-case
		// result above.
		AnimationLocator animation_locator = GetAnimationLocator( anim_source_location, anim_source_instance_id );
		if ( animation_locator != null )
		{
			source_card_object = animation_locator.gameObject;
			source_height = animation_locator.GetAnimationHeight();
		}
		if ( source_card_object == null )
		{
			Debug.LogError( "   OutputEventAnimationResource source not found: " + anim_source_location + ", " + anim_source_instance_id );
			return ( false );
		}

		GameObject destination_card_object = null;
		//	special cases outside of animation manager built-in locators
		if ( anim_destination_location == k_animLocationNone )
		{
			// The destination follows the same token-spot and player rules but has only one
			// fallback: a card by id.
			if ( anim_destination_instance_id == 0 )
			{
				if ( m_AnimateTokenDestinations != null && resource_type < m_AnimateTokenDestinations.Length )
				{
					destination_card_object = m_AnimateTokenDestinations[ resource_type ];
					if ( destination_card_object != null )
					{
						destination_height = 1.1f;
					}
				}
			}
			else
			{
				if ( m_AscensionGame != null )
				{
					PlayerDisplay destination_display = m_AscensionGame.GetPlayerDisplayByInstanceID( anim_destination_instance_id );
					if ( destination_display != null )
					{
						destination_card_object = destination_display.GetResourceLocation( resource_type );
						if ( destination_card_object != null )
						{
							destination_height = anim_destination_instance_id == m_AscensionGame.GetLocalPlayerInstanceID() ? 1.1f : 4.5f;
						}
					}
				}
				
				//	fall back to the card with the destination instance id
				if ( destination_card_object == null )
				{
					if ( m_CardManager != null )
					{
						destination_card_object = m_CardManager.GetCardFromInstanceID( anim_destination_instance_id, false );
						// An inactive card is still used as the destination; its height just stays
						// at 0 instead of being read from its AnimateObject.
						if ( destination_card_object != null && destination_card_object.activeInHierarchy )
						{
							AnimateObject animate_object = destination_card_object.GetComponent<AnimateObject>();
							if ( animate_object != null )
							{
								destination_height = animate_object.GetAnimateCurrentHeight() + 0.1f;
							}
						}
					}
				}
			}
		}
		animation_locator = GetAnimationLocator( anim_destination_location, anim_destination_instance_id );
		if ( animation_locator != null )
		{
			destination_card_object = animation_locator.gameObject;
			destination_height = animation_locator.GetAnimationHeight();
		}
		if ( destination_card_object == null )
		{
			Debug.LogError( "   OutputEventAnimationResource destination not found: " + anim_destination_location + ", " + anim_destination_instance_id );
			return ( false );
		}
		
		int animated_resource_count = 0;
		// In practice the body runs at most once per call. A token with AscensionResource takes
		// the whole count and sets resource_count to 0, and any failure destroys the token and
		// breaks. Example: a count of 3 yields one token showing 3 with value 3. A negative count
		// also passes the != 0 test and yields one token.
		while ( resource_count != 0 )
		{
			float speed = 0.01f;
			float end_pause = 0.03f;
			int spawn_count = 1;
			//	create a token from the prefab
			GameObject new_resource_object = Instantiate( animate_resource_prefab );
			
			if ( new_resource_object == null )
			{
				return ( false );
			}
			
			//	set up the instance
			if ( source_card_object != null )
			{
				new_resource_object.transform.position = source_card_object.transform.position;
				new_resource_object.transform.rotation = source_card_object.transform.rotation;
			}
			AscensionResource new_resource = new_resource_object.GetComponent<AscensionResource>();
			if ( new_resource != null )
			{
				new_resource.SetDisplayCount( resource_count );
				spawn_count = resource_count;
				resource_count = 0;
				new_resource.SetResourceValue( (int)resource_type, spawn_count );
				new_resource_object.SetActive(true);
				new_resource.SetAnimationManager( this );
				// Heights are set and the token added only when a default layer exists; without
				// one, the token is still started.
				AnimationLayer animation_layer = GetDefaultAnimationLayer();
				if ( animation_layer != null )
				{
					new_resource.SetAnimateCurrentHeight( source_height );
					new_resource.SetAnimateTargetHeight( destination_height );
					animation_layer.AddAnimation( new_resource );
				}

				// The placeholder is parented under the destination, so the token's target follows
				// that object; its layout is reset to 1.0 first.
				GameObject placeholder_object = new_resource.GetPlaceholder( true );
				new_resource.ResetPlaceholderLayout( 1.0f, 1.0f );
				placeholder_object.transform.SetParent( destination_card_object.transform, false );
				new_resource.SetCurrentScale( source_scale );
				new_resource.SetTargetScale( destination_scale );
				
				if ( StartAnimationToPlaceholder( new_resource, 
					placeholder_object,
					anim_destination_location, anim_destination_instance_id,
					speed, end_pause, true ) )
				{
					// On success the token is tracked and flagged to destroy after its animation.
					// EndResourceAnimationCallback untracks it when it reaches its destination.
					SetAnimationRatesResource( new_resource );
					m_AnimateResourceList.Add( new_resource );
					new_resource.SetDestroyAfterAnimation();
					new_resource.AddOnReachDestinationCallback( EndResourceAnimationCallback );
					animated_resource_count++;
					// continue re-tests the loop condition, which is now false, so the loop ends.
					continue;
				}
			}
			// Reached when the token lacks AscensionResource or its start failed; the token is
			// destroyed immediately and the loop ends.
			Object.DestroyImmediate( new_resource_object );
			break;
		}
		return ( animated_resource_count > 0 );
	}

	/// <summary>
	/// Returns the single die, creating it from the prefab on first use. instanceID is applied only
	/// at creation, so later calls with another id still return the same die. Without a prefab it
	/// returns null.
	/// </summary>
	private GameObject GetDeliriumDieFromInstanceID( int instanceID )
	{
		if ( m_DeliriumDie == null && m_DeliriumDiePrefab != null )
		{
			m_DeliriumDie = Instantiate( m_DeliriumDiePrefab );
			if ( m_DeliriumDie != null )
			{
				AscensionDeliriumDie delirium_die_script = m_DeliriumDie.GetComponent<AscensionDeliriumDie>();
				if ( delirium_die_script != null )
				{
					delirium_die_script.SetAnimationManager( this );
					delirium_die_script.SetDeliriumDieInstanceID( instanceID );
					delirium_die_script.SetDelirumDieButton( m_DisableDeliriumDieButton );
				}
				// Created inactive and parented to this manager; its locator is registered right
				// after.
				m_DeliriumDie.SetActive( false );
				m_DeliriumDie.transform.SetParent( transform, false );
				RebuildAnimationManager();
			}
		}
		return ( m_DeliriumDie );
	}

	/// <summary>
	/// Moves the die between locators and holds the move for network confirmation. While it moves,
	/// it shows a random face and plays die audio 0; HandleEventDeliriumResult later sets the
	/// result face.
	/// </summary>
	private void HandleEventAnimationDeliriumDie( System.IntPtr event_buffer, GameEventFeedback event_feedback )
	{
		GameEvent.OutputEventAnimationDeliriumDie animate_delirium_die_event = (GameEvent.OutputEventAnimationDeliriumDie)Marshal.PtrToStructure( event_buffer, typeof( GameEvent.OutputEventAnimationDeliriumDie ) );

		int					animation_source_location			= (int)animate_delirium_die_event.animation_source_location;
		int					animation_source_instance_id		= (int)animate_delirium_die_event.animation_source_instance_id;
		int					animation_destination_location		= (int)animate_delirium_die_event.animation_destination_location;
		int					animation_destination_instance_id	= (int)animate_delirium_die_event.animation_destination_instance_id;

		int local_player_id = 0;
		if ( m_AscensionGame != null )
		{
			local_player_id = m_AscensionGame.GetLocalPlayerInstanceID();
		}
		
		//	only animate for the included player
		if ( (animate_delirium_die_event.animation_event_hint & k_animHintAnnounceMask) == k_animHintIncludePlayer
			&& animate_delirium_die_event.animation_extra_data != local_player_id )
		{
			return;
		}
		
		GameObject delirium_die_object = GetDeliriumDieFromInstanceID( (int)animate_delirium_die_event.delirium_die_instance_id );
		if ( delirium_die_object == null )
		{
			Debug.LogError( "   OutputEventAnimationDeliriumDie instance not found: " + animate_delirium_die_event.delirium_die_instance_id );
			return;
		}

		AnimateObject	animate_delirium_die = delirium_die_object.GetComponent<AnimateObject>();

		//	default speed of client animations
		float speed = 0.03f;
		float end_pause = 0.08f;
		// The die always starts with ForceToStart, unlike cards, which get it only in the
		// info-panel case.
		uint animation_flags = k_AnimationFlagForceToStart;

		if ( ( animate_delirium_die_event.animation_event_hint & k_animHintFlagsHideCardOnAnimEnd ) != 0 )
		{
			animate_delirium_die.AddOnEndAnimationCallback( PlaceCardInLimboOnAnimEndCallback );
		}

		// Added before StartAnimation, so the die is held for confirmation even when the start
		// fails and the die is hidden.
		AddNetworkConfirmAnimation( animate_delirium_die, AscensionLib.GetCurrentGameNextMoveIndex() );

		if ( StartAnimation( animate_delirium_die, 
			animation_source_location, animation_source_instance_id,
			animation_destination_location, animation_destination_instance_id,
			animation_flags, Vector3.zero,
			speed, end_pause, true ) )
		{
			SetAnimationRatesDeliriumDie( animate_delirium_die );
			AscensionDeliriumDie delirium_die_script = delirium_die_object.GetComponent<AscensionDeliriumDie>();
			if ( delirium_die_script != null )
			{
				delirium_die_script.SetRandomDisplayedFace();
			}
			if ( m_AudioManager != null )
			{
				m_AudioManager.PlayDeliriumDieAudio( 0 );
			}
			return;
		}
		
		// A failed start leaves the die deactivated.
		delirium_die_object.SetActive( false );
	}

	/// <summary>
	/// A non-zero player id means a roll result to show, with matching audio; player id 0 hides the
	/// die and reparents it under this manager. Does nothing before the die exists.
	/// </summary>
	private void HandleEventDeliriumResult( System.IntPtr event_buffer, GameEventFeedback event_feedback )
	{
		GameEvent.DeliriumResult delirium_result = (GameEvent.DeliriumResult)Marshal.PtrToStructure( event_buffer, typeof( GameEvent.DeliriumResult ) );

		if ( m_DeliriumDie != null )
		{
			if ( delirium_result.player_instance_id != 0 )
			{
				AscensionDeliriumDie delirium_die_script = m_DeliriumDie.GetComponent<AscensionDeliriumDie>();
				if ( delirium_die_script != null )
				{
					delirium_die_script.SetDisplayedFace( delirium_result.result );
				}
				if ( m_AudioManager != null )
				{
					m_AudioManager.PlayDeliriumDieAudio( delirium_result.result );
				}
			}
			else
			{
				m_DeliriumDie.SetActive( false );
				m_DeliriumDie.transform.SetParent( transform, false );
			}
		}
		return;
	}
	
	private void PlaceCardInLimboOnAnimEndCallback( AnimateObject animateObject, AnimationLocator sourceLocator, AnimationLocator destinationLocator )
	{
		// Removes itself first, so each registration moves the object to limbo once, even if the
		// same object animates again.
		animateObject.RemoveOnEndAnimationCallback( PlaceCardInLimboOnAnimEndCallback );
		AscensionCard ascension_card_from_script = animateObject.GetComponent<AscensionCard>();
		if ( ascension_card_from_script != null && m_CardManager != null )
		{
			m_CardManager.PlaceCardInCardLimbo( ascension_card_from_script );
		}
	}

	/// <summary>
	/// Untracks a token on arrival so the Subtract methods stop counting it.
	/// </summary>
	private void EndResourceAnimationCallback( AnimateObject animateObject, AnimationLocator sourceLocator, AnimationLocator destinationLocator )
	{
		AscensionResource ascension_resource = animateObject.GetComponent<AscensionResource>();
		if ( ascension_resource != null )
		{
			m_AnimateResourceList.Remove( ascension_resource );
		}
	}

	/// <summary>
	/// Removes every tracked token from the update list and destroys its animation, then clears the
	/// list once after the loop.
	/// </summary>
	public void DestroyAllAnimatingResources()
	{
		foreach( AscensionResource resource in m_AnimateResourceList )
		{
			RemoveUpdateAnimateList( resource );
			resource.DestroyAnimation();
		}
		m_AnimateResourceList.Clear();
	}
	
	/// <summary>
	/// For tokens whose current animation targets the given locator category and id, subtracts
	/// their carried value from world_data: rune, mechana rune, power, honor pool and energy; other
	/// types are left alone. Example: a power token carrying 3 toward the matching locator lowers
	/// current_turn_power by 3.
	/// </summary>
	public void SubtractAnimatingResources(
		ref GameData.WorldData	world_data,	
		int						destination_locator_index,
		int						destination_locator_instance_id
	)
	{
		if ( m_AnimateResourceList == null )
		{
			return;
		}
		foreach( AscensionResource resource in m_AnimateResourceList )
		{
			// Tokens without a current entry, or bound for another locator, are skipped.
			AnimationEntry animation_entry = GetCurrentAnimationEntry( resource );
			if ( animation_entry == null 
				|| animation_entry.m_DestinationLocatorIndex != destination_locator_index || animation_entry.m_DestinationLocatorInstanceID != destination_locator_instance_id )
			{
				continue;
			}
			
			int				resource_value = resource.GetResourceValue();
			
			switch ( (uint)resource.GetResourceType() )
			{
				case k_animationTypeRune :			world_data.current_turn_rune_count -= resource_value; break;
				case k_animationTypeRuneMechana :	world_data.current_turn_rune_mechana_count -= resource_value; break;
				case k_animationTypePower :			world_data.current_turn_power -= resource_value; break;
				case k_animationTypeHonor :			world_data.honor_token_pool -= resource_value; break;
				case k_animationTypeEnergy :		world_data.current_turn_energy -= resource_value; break;
			}
		}
	}
	
	/// <summary>
	/// Player-state version of the same subtraction; it adjusts only the honor token and insight
	/// counts.
	/// </summary>
	public void SubtractAnimatingResources(
		ref GamePlayerState		player_state,
		int						destination_locator_index,
		int						destination_locator_instance_id
	)
	{
		if ( m_AnimateResourceList == null )
		{
			return;
		}
		foreach( AscensionResource resource in m_AnimateResourceList )
		{
			AnimationEntry animation_entry = GetCurrentAnimationEntry( resource );
			if ( animation_entry == null 
				|| animation_entry.m_DestinationLocatorIndex != destination_locator_index || animation_entry.m_DestinationLocatorInstanceID != destination_locator_instance_id )
			{
				continue;
			}
			
			int				resource_value = resource.GetResourceValue();
			
			switch ( (uint)resource.GetResourceType() )
			{
				case k_animationTypeHonor :			player_state.honorTokenCount -= resource_value; break;
				case k_animationTypeInsight :		player_state.insightCount -= resource_value; break;
			}
		}
	}

};
