/*
 * Turns game activity into sound effects from four sources: animation begin/end callbacks, card
 * drag callbacks, magnify callbacks, and native game events read from a raw buffer. Each handler
 * looks at the component, locator index, flags, card type, faction or exact card name involved and
 * picks one inspector-assigned clip array, usually playing a random clip from it as a one-shot on
 * the shared audio source. Drag sounds go through a second audio source that holds one clip at a
 * time. Animation and drag hooks are set up in Start, while game events and magnify callbacks
 * arrive only after outside code calls the two Register methods.
 */
using System.Runtime.InteropServices;
using SyneNo;
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////

public class AscensionAudioHandlerIngame : MonoBehaviour
{
    // INSPECTOR

    [SerializeField] private AscensionAnimationManager m_AnimationManager;
    /// <summary>
    /// Resolves card instance IDs from acquire and rally game events into scene objects; when it is
    /// unassigned those two handlers return without sound.
    /// </summary>
    [SerializeField] private AscensionCardManager m_CardManager;
    [SerializeField] private DragManager m_DragManager;
    /// <summary>
    /// Shared source for every one-shot in this class, so overlapping effects mix instead of
    /// cutting each other off; when it is null nothing plays except drag audio.
    /// </summary>
    [SerializeField] private AudioSource m_AudioSource;
    /// <summary>
    /// Separate source for drag audio, driven through its clip and Play rather than PlayOneShot, so
    /// a new drag clip replaces whatever it was playing instead of layering.
    /// </summary>
    [SerializeField] private AudioSource m_DragAudioSource;

    /// <summary>
    /// Clip sets chosen by the selection hint of a player option event; the activate-card set is
    /// also reused for magnify and unmagnify.
    /// </summary>
    [SerializeField] private AudioClip[] m_ClipActionConfirm;
    [SerializeField] private AudioClip[] m_ClipActionBack;
    [SerializeField] private AudioClip[] m_ClipActionSelect;
    [SerializeField] private AudioClip[] m_ClipActionEndTurn;
    [SerializeField] private AudioClip[] m_ClipActionTakeCard;
    [SerializeField] private AudioClip[] m_ClipActionActivateCard;
    [SerializeField] private AudioClip[] m_ClipActionBanishCard;

    /// <summary>
    /// Clip sets played when a resource object finishes animating, picked by the resource type it
    /// reports.
    /// </summary>
    [SerializeField] private AudioClip[] m_ClipEndAnimResourceRune;
    [SerializeField] private AudioClip[] m_ClipEndAnimResourceRuneMechana;
    [SerializeField] private AudioClip[] m_ClipEndAnimResourcePower;
    [SerializeField] private AudioClip[] m_ClipEndAnimResourceHonor;
    [SerializeField] private AudioClip[] m_ClipEndAnimResourceEnergy;
    [SerializeField] private AudioClip[] m_ClipEndAnimResourceInsight;
    [SerializeField] private AudioClip[] m_ClipEndAnimResourceTempleLife;
    [SerializeField] private AudioClip[] m_ClipEndAnimResourceTempleDeath;
    
    /// <summary>
    /// Start sets for card animations; the fate set plays when the Target flag is present and can
    /// sound together with a deck or slide clip for the same animation.
    /// </summary>
    [SerializeField] private AudioClip[] m_ClipStartAnimCardDeck;
    [SerializeField] private AudioClip[] m_ClipStartAnimCardSlide;
    [SerializeField] private AudioClip[] m_ClipStartAnimCardFate;
    /// <summary>
    /// The start-drag set is played at drag begin; the update set refills the drag source whenever
    /// it falls silent during a drag.
    /// </summary>
    [SerializeField] private AudioClip[] m_ClipStartCardDrag;
    [SerializeField] private AudioClip[] m_ClipUpdateCardDrag;

    /// <summary>
    /// End-of-animation sets for cards, selected by destination locator and, for some destinations,
    /// by source locator, card type, faction bits or exact card name.
    /// </summary>
    [SerializeField] private AudioClip[] m_ClipEndAnimCenterRow;
    [SerializeField] private AudioClip[] m_ClipEndAnimPlayedArea;
    [SerializeField] private AudioClip[] m_ClipEndAnimCardConstruct;
    [SerializeField] private AudioClip[] m_ClipEndAnimCardConstructDreamersGlass;
    [SerializeField] private AudioClip[] m_ClipEndAnimConstructInPlay;
    [SerializeField] private AudioClip[] m_ClipEndAnimCardAcquire;
    [SerializeField] private AudioClip[] m_ClipEndAnimCardAcquireHero;
    [SerializeField] private AudioClip[] m_ClipEndAnimCardAcquireConstruct;
    [SerializeField] private AudioClip[] m_ClipEndAnimCardFateRatKing;
    [SerializeField] private AudioClip[] m_ClipEndAnimCardFateNemesis;
    [SerializeField] private AudioClip[] m_ClipEndAnimEventEnlightened;
    [SerializeField] private AudioClip[] m_ClipEndAnimEventLifebound;
    [SerializeField] private AudioClip[] m_ClipEndAnimEventMechana;
    [SerializeField] private AudioClip[] m_ClipEndAnimEventVoid;
    [SerializeField] private AudioClip[] m_ClipEndAnimEventMonster;
    [SerializeField] private AudioClip[] m_ClipEventShuffleDeck;

    /// <summary>
    /// Played only when an acquired Worldshaper card has one of two exact names.
    /// </summary>
    [SerializeField] private AudioClip[] m_ClipEventAcquireEnergyShard;
    [SerializeField] private AudioClip[] m_ClipEventAcquireDarkEnergyShard;

    /// <summary>
    /// Looked up by clip asset name rather than by random choice: the first clip whose name equals
    /// the monster audio string of a defeat event is played.
    /// </summary>
    [SerializeField] private AudioClip[] m_AudioDefeatMonster;

    /// <summary>
    /// The scream set replaces the normal cultist set on roughly two defeats in nine, unless the
    /// player option turns the scream off.
    /// </summary>
    [SerializeField] private AudioClip[] m_ClipDefeatCultist;
    [SerializeField] private AudioClip[] m_ClipDefeatCultistScream;
    [SerializeField] private AudioClip[] m_ClipDefeatFanatic;
    [SerializeField] private AudioClip[] m_ClipEventTransformedCard;
    [SerializeField] private AudioClip[] m_ClipEventTransformedAdayu;
    [SerializeField] private AudioClip[] m_ClipEventTransformedEvent;
    [SerializeField] private AudioClip[] m_ClipEventPlayedDayEffect;
    [SerializeField] private AudioClip[] m_ClipEventPlayedNightEffect;
    [SerializeField] private AudioClip[] m_ClipEventGainReputation;
    [SerializeField] private AudioClip[] m_ClipEventAcquiredChampion;
    [SerializeField] private AudioClip[] m_ClipEventDefeatedHero;
    [SerializeField] private AudioClip[] m_ClipEventAcquiredPortal;
    [SerializeField] private AudioClip[] m_ClipEventRallyAcquire;
    [SerializeField] private AudioClip[] m_ClipEventRallyDefeat;
    [SerializeField] private AudioClip[] m_ClipEventEnergizedConstruct;
    [SerializeField] private AudioClip[] m_ClipEventMovedEnergyCard;
    [SerializeField] private AudioClip[] m_ClipEventPlayLeprechaun;
    [SerializeField] private AudioClip[] m_ClipEventAcquireEmpower;
    [SerializeField] private AudioClip[] m_ClipEventInfestMonster;
    [SerializeField] private AudioClip[] m_ClipEventPlayMonsterFromHand;
    [SerializeField] private AudioClip[] m_ClipEventCellBlockE;
    [SerializeField] private AudioClip[] m_ClipEventPrimeDirective;
    [SerializeField] private AudioClip[] m_ClipEventThicketFamiliar;
    [SerializeField] private AudioClip[] m_ClipEventYukTribeOutcast;
    [SerializeField] private AudioClip[] m_ClipEventGainControlOfNeutralTemple;
    [SerializeField] private AudioClip[] m_ClipEventGainControlOfOppTemple;
    [SerializeField] private AudioClip[] m_ClipEventUseTempleEffect;
    [SerializeField] private AudioClip[] m_ClipEventSerenity;
    [SerializeField] private AudioClip[] m_ClipEventEcho;
    [SerializeField] private AudioClip[] m_ClipEventJubliantMonkCardMatch;
    [SerializeField] private AudioClip[] m_ClipEventFistOfTheDragonMonsterDefeat;
    [SerializeField] private AudioClip[] m_ClipEventShuffleSelfBackIntoDeck;
    [SerializeField] private AudioClip[] m_ClipEventDiscardEntireDeck;
    [SerializeField] private AudioClip[] m_ClipEventAlosyanGuide;
    /// <summary>
    /// The start set is used at random for the Delirium event and die result 0, and by index for
    /// the Delirium roll and reroll action events; the result set is indexed by die result minus
    /// one.
    /// </summary>
    [SerializeField] private AudioClip[] m_ClipEventDeliriumStart;
    [SerializeField] private AudioClip[] m_ClipEventDeliriumResult;
    [SerializeField] private AudioClip[] m_ClipEventRecur;
    [SerializeField] private AudioClip[] m_ClipEventInsightAuction;

    /// <summary>
    /// Played only when outside code calls the tray open and close methods.
    /// </summary>
    [SerializeField] private AudioClip[] m_ClipTrayOpen;
    [SerializeField] private AudioClip[] m_ClipTrayClose;
	
    ///////////////////////////////////////////////////////////////////////////

    // MONOBEHAVIOUR

    private void Awake()
    {
    }

    /// <summary>
    /// Subscribes here and unsubscribes in OnDestroy with the same method groups; delegates made
    /// from the same instance method compare equal, so each Remove call matches the delegate its
    /// Add call installed. An unassigned manager simply leaves that kind of sound off.
    /// </summary>
    private void Start()
    {
        // Begin and end are paired so a card animation can get a start sound at its origin and an
        // arrival sound at its destination.
        if (m_AnimationManager != null) {
            m_AnimationManager.AddOnBeginAnimationCallback(this.HandleBeginAnimation);
            m_AnimationManager.AddOnEndAnimationCallback(this.HandleEndAnimation);
        }
        if (m_DragManager != null) {
            m_DragManager.AddOnBeginDragCallback(this.HandleBeginDrag);
            m_DragManager.AddOnUpdateDragCallback(this.HandleUpdateDrag);
        }
    }

    /// <summary>
    /// Unsubscribing stops the managers from invoking handlers on a destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        if (m_AnimationManager != null) {
            m_AnimationManager.RemoveOnBeginAnimationCallback(this.HandleBeginAnimation);
            m_AnimationManager.RemoveOnEndAnimationCallback(this.HandleEndAnimation);
        }
        if (m_DragManager != null) {
            m_DragManager.RemoveOnBeginDragCallback(this.HandleBeginDrag);
            m_DragManager.RemoveOnUpdateDragCallback(this.HandleUpdateDrag);
        }
    }
	
    ///////////////////////////////////////////////////////////////////////////

    // SUBSCRIBE

    public void RegisterEventHandlers(GameEventBuffer game_event_buffer)
    {
        // A null buffer leaves every game-event sound off, with no error.
        if (game_event_buffer == null) {
            return;
        }
        
        // Each event type is passed as its integer value; the handler for that type must marshal
        // the raw buffer into the matching struct layout.
        game_event_buffer.RegisterEventHandler((int)global::GameEvent.Type.PlayerSelectedOption, this.HandlePlayerSelectedOption);
        game_event_buffer.RegisterEventHandler((int)global::GameEvent.Type.ResetPlayerDiscardPile, this.HandleResetPlayerDiscardPile);
        game_event_buffer.RegisterEventHandler((int)global::GameEvent.Type.DefeatMonster, this.HandleDefeatMonster);
        game_event_buffer.RegisterEventHandler((int)global::GameEvent.Type.AcquireCard, this.HandleAcquireCard);
        game_event_buffer.RegisterEventHandler((int)global::GameEvent.Type.AscensionActionEvent, this.HandleActionEvent);
    }

    /// <summary>
    /// Magnify and unmagnify both end in the same activate-card clip set.
    /// </summary>
    public void RegisterMagnifyManager(AscensionMagnifyManager magnify_manager)
    {
        if (magnify_manager != null) {
            magnify_manager.AddOnMagnifyCallback(this.HandleBeginMagnifyCard);
            magnify_manager.AddOnUnmagnifyCallback(this.HandleEndMagnifyCard);
        }
    }

    ///////////////////////////////////////////////////////////////////////////

    // DICE 

    public void PlayDeliriumDieAudio(int result)
    {
        // Result 0 means the roll is starting, so a random start clip plays; any other result
        // picks one specific clip.
        if (result == 0) {
            this.PlayRandomSoundFromList(m_ClipEventDeliriumStart);
        }
        else if ((result - 1) < m_ClipEventDeliriumResult.Length) {
            this.PlaySoundFromList(m_ClipEventDeliriumResult, (result - 1));
        }
    }

    ///////////////////////////////////////////////////////////////////////////
   
    // UI

    public void PlayAudioActionSelect()
    {
        // Public entry points for UI code that does not go through game events; each plays one
        // random clip from its set.
        this.PlayRandomSoundFromList(m_ClipActionSelect);
    }

    public void PlayAudioTrayOpen()
    {
        this.PlayRandomSoundFromList(m_ClipTrayOpen);
    }
    
    public void PlayAudioTrayClose()
    {
        this.PlayRandomSoundFromList(m_ClipTrayClose);
    }
    
    ///////////////////////////////////////////////////////////////////////////

    // SOUND

    void PlayRandomSoundFromList(AudioClip[] audioClipList)
    {
        // Unassigned or empty inspector arrays and a missing audio source end the call silently,
        // so every caller may pass any clip set.
        if (m_AudioSource == null || audioClipList == null || audioClipList.Length <= 0) {
            return;
        }
        // The integer overload of Random.Range excludes its maximum, so for a length of 4 the
        // index is 0 to 3 and every clip is reachable.
        int random_index = Random.Range(0, audioClipList.Length);
        // PlayOneShot layers the clip over anything already playing on the source instead of
        // replacing it.
        this.m_AudioSource.PlayOneShot(audioClipList[random_index]);
    }

    /// <summary>
    /// Deterministic counterpart of the random player, used where a game value maps to one clip; an
    /// index at or past the array length plays nothing.
    /// </summary>
    void PlaySoundFromList(AudioClip[] audioClipList, int index)
    {
        if (m_AudioSource == null || audioClipList == null || audioClipList.Length <= 0 || audioClipList.Length <= index) {
            return;
        }
        m_AudioSource.PlayOneShot(audioClipList[index]);
    }

    ///////////////////////////////////////////////////////////////////////////

    // EVENTS

    private void HandleBeginAnimation(AnimateObject animateObject, uint animationFlags, int sourceLocatorIndex, int sourceLocatorInstanceID, int destinationLocatorIndex, int destinationLocatorInstanceID)
    {
        {
            // Only card objects get start sounds; resources and other animated objects are ignored
            // here.
            AscensionCard ascensionCard = animateObject.GetComponent<AscensionCard>();
            if (ascensionCard != null) {
                // Target-flagged animations add the fate clip before the source switch, so the
                // same animation can trigger two overlapping one-shots.
                if ((animationFlags & (uint)AnimationManager.AnimateFlag.Target) != 0) {
                    this.PlayRandomSoundFromList(m_ClipStartAnimCardFate);
                }
                // The source locator is cast to unsigned to match the unsigned enum casts; sources
                // not listed, including any unlisted locator, play no start sound.
                switch ((uint)sourceLocatorIndex) {
                    case (uint)AnimationManager.AnimateLocatorType.VisibleDeck: {
                        this.PlayRandomSoundFromList(m_ClipStartAnimCardDeck);
                    } break;
                    case (uint)AnimationManager.AnimateLocatorType.BottomRowDiscard:
                    case (uint)AnimationManager.AnimateLocatorType.BottomRowHeroes:
                    case (uint)AnimationManager.AnimateLocatorType.BottomRowThird:
                    case (uint)AnimationManager.AnimateLocatorType.BottomRowLast:
                    case (uint)AnimationManager.AnimateLocatorType.BottomRowMonsters:
                    case (uint)AnimationManager.AnimateLocatorType.CenterRowFirst:
                    case (uint)AnimationManager.AnimateLocatorType.BottomRowRumor:
                    // Cards leaving any row slot or the played area share the slide set, while a
                    // card leaving the visible deck gets the deck set instead.
                    case (uint)AnimationManager.AnimateLocatorType.PlayedArea: {
                        this.PlayRandomSoundFromList(m_ClipStartAnimCardSlide);
                    } break;
                }
            }
        }
    }

    /// <summary>
    /// Checks resources first and returns after them, so an object carrying both a resource and a
    /// card component only gets the resource sound.
    /// </summary>
    private void HandleEndAnimation(AnimateObject animateObject, uint animationFlags, int sourceLocatorIndex, int sourceLocatorInstanceID, int destinationLocatorIndex, int destinationLocatorInstanceID)
    {
        {
            AscensionResource ascensionResource = animateObject.GetComponent<AscensionResource>();
            if (ascensionResource != null) {
                // Resource types without a case fall out of the switch and still return, so they
                // play nothing and never reach the card checks below.
                switch ((uint)ascensionResource.GetResourceType()) {
                    case (uint)AscensionResource.ResourceType.Rune: {
                        this.PlayRandomSoundFromList(m_ClipEndAnimResourceRune);
                    } break;
                    case (uint)AscensionResource.ResourceType.RuneMechana: {
                        this.PlayRandomSoundFromList(m_ClipEndAnimResourceRuneMechana);
                    } break;
                    case (uint)AscensionResource.ResourceType.Power: {
                        this.PlayRandomSoundFromList(m_ClipEndAnimResourcePower);
                    } break;
                    case (uint)AscensionResource.ResourceType.Honor: {
                        this.PlayRandomSoundFromList(m_ClipEndAnimResourceHonor);
                    } break;
                    case (uint)AscensionResource.ResourceType.Energy: {
                        this.PlayRandomSoundFromList(m_ClipEndAnimResourceEnergy);
                    } break;
                    case (uint)AscensionResource.ResourceType.Insight: {
                        this.PlayRandomSoundFromList(m_ClipEndAnimResourceInsight);
                    } break;
                    case (uint)AscensionResource.ResourceType.TempleLife: {
                        this.PlayRandomSoundFromList(m_ClipEndAnimResourceTempleLife);
                    } break;
                    case (uint)AscensionResource.ResourceType.TempleDeath: {
                        this.PlayRandomSoundFromList(m_ClipEndAnimResourceTempleDeath);
                    } break;
                }
                return;
            }
        }

        {
            AscensionCard ascensionCard = animateObject.GetComponent<AscensionCard>();
            if (ascensionCard != null) {
                // The destination locator decides the sound first; within discard, deck or heroes
                // destinations, the source locator then separates acquiring, building a construct
                // and other arrivals.
                switch ((uint)destinationLocatorIndex) {
                    case (uint)AnimationManager.AnimateLocatorType.BottomRowDiscard:
                    case (uint)AnimationManager.AnimateLocatorType.VisibleDeck:
                    case (uint)AnimationManager.AnimateLocatorType.BottomRowHeroes: {
                         // The int source index is compared with a uint value, which C# promotes
                         // to long, so negative indexes simply never match. Cards arriving from
                         // the monster row, first center slot or rumor row count as acquired, with
                         // heroes and constructs getting their own sets and every other type the
                         // generic acquire set.
                         if (sourceLocatorIndex == (uint)AnimationManager.AnimateLocatorType.BottomRowMonsters ||
                            sourceLocatorIndex == (uint)AnimationManager.AnimateLocatorType.CenterRowFirst || 
                            sourceLocatorIndex == (uint)AnimationManager.AnimateLocatorType.BottomRowRumor) {
                            switch (ascensionCard.GetCardType()) {
                                case (int)AscensionCard.Type.Hero: {
                                    this.PlayRandomSoundFromList(m_ClipEndAnimCardAcquireHero);
                                } break;
                                case (int)AscensionCard.Type.Construct: {
                                    this.PlayRandomSoundFromList(m_ClipEndAnimCardAcquireConstruct);
                                } break;
                                default: {
                                    this.PlayRandomSoundFromList(m_ClipEndAnimCardAcquire);
                                } break;
                            }
                        }
                        else if (sourceLocatorIndex == (uint)AnimationManager.AnimateLocatorType.BottomRowThird) {
                            {
                                // Exact, case-sensitive name match; only this card swaps to its
                                // own construct set, all others arriving from the third bottom-row
                                // slot use the generic construct set.
                                if (ascensionCard.GetCardName() == "Dreamer's Glass") {
                                    this.PlayRandomSoundFromList(m_ClipEndAnimCardConstructDreamersGlass);
                                }
                                else {
                                    this.PlayRandomSoundFromList(m_ClipEndAnimCardConstruct);
                                }
                            }
                        }
                        else {
                            // Arrivals from any other source, such as the played area, fall back
                            // to the generic acquire set.
                            this.PlayRandomSoundFromList(m_ClipEndAnimCardAcquire);
                        }
                    } break;
                    case (uint)AnimationManager.AnimateLocatorType.BottomRowThird: {
                        // Any card landing in the third bottom-row slot plays the
                        // construct-in-play set, whatever its source.
                        this.PlayRandomSoundFromList(m_ClipEndAnimConstructInPlay);
                    } break;
                    case (uint)AnimationManager.AnimateLocatorType.SpotlightDeck: {
                        // Spotlight arrivals are silent unless the animation carries the Target
                        // flag and the card has one of two exact names.
                        if ((animationFlags & (uint)AnimationManager.AnimateFlag.Target) != 0) {
                            if (ascensionCard.GetCardName() == "Rat King") {
                                this.PlayRandomSoundFromList(m_ClipEndAnimCardFateRatKing);
                            }
                            else if (ascensionCard.GetCardName() == "Nemesis") {
                                this.PlayRandomSoundFromList(m_ClipEndAnimCardFateNemesis);
                            }
                        }
                    } break;
                    // Both ends of the center row share one arrival set.
                    case (uint)AnimationManager.AnimateLocatorType.CenterRowFirst:
                    case (uint)AnimationManager.AnimateLocatorType.CenterRowLast: {
                        this.PlayRandomSoundFromList(m_ClipEndAnimCenterRow);
                    } break;
                    case (uint)AnimationManager.AnimateLocatorType.CenterRowDivine: {
                        // Faction bits are tested in a fixed order and the first hit wins, so a
                        // card flagged both Lifebound and Void plays only the Lifebound set; a
                        // card with none of the four bits falls back to the monster set.
                        ushort factionFlags = ascensionCard.GetCardFactionFlags();
                        if ((factionFlags & (int)AscensionCard.Faction.Enlightened) != 0) {
                            this.PlayRandomSoundFromList(m_ClipEndAnimEventEnlightened);
                        }
                        else if ((factionFlags & (int)AscensionCard.Faction.Lifebound) != 0) {
                            this.PlayRandomSoundFromList(m_ClipEndAnimEventLifebound);
                        }
                        else if ((factionFlags & (int)AscensionCard.Faction.Mechana) != 0) {
                            this.PlayRandomSoundFromList(m_ClipEndAnimEventMechana);
                        }
                        else if ((factionFlags & (int)AscensionCard.Faction.Void) != 0) {
                            this.PlayRandomSoundFromList(m_ClipEndAnimEventVoid);
                        }
                        else {
                            this.PlayRandomSoundFromList(m_ClipEndAnimEventMonster);
                        }
                    } break;
                    case (uint)AnimationManager.AnimateLocatorType.PlayedArea: {
                        // Played-area arrivals share one set; destinations with no case, such as
                        // the last bottom-row slot, stay silent.
                        this.PlayRandomSoundFromList(m_ClipEndAnimPlayedArea);
                    } break;
                }
            }
        }
    }
    
    public void HandleBeginDrag(DragObject dragObject)
    {
        // Only card drags make sound. Assigning the clip and calling Play restarts the drag
        // source, so a new drag cuts off any drag clip still playing.
        AscensionCard ascensionCard = dragObject.GetComponent<AscensionCard>();
        if (ascensionCard != null && this.m_DragAudioSource != null && this.m_ClipStartCardDrag != null && this.m_ClipStartCardDrag.Length > 0) {
            int random_index = Random.Range(0, this.m_ClipStartCardDrag.Length);
            this.m_DragAudioSource.clip = this.m_ClipStartCardDrag[random_index];
            this.m_DragAudioSource.Play();
        }
    }

    public void HandleUpdateDrag(DragObject dragObject)
    {
        AscensionCard ascensionCard = dragObject.GetComponent<AscensionCard>();
        // The isPlaying check makes update calls a no-op while a clip is still sounding, so during
        // a drag the update clips chain one after another instead of stacking each time the
        // callback fires.
        if (ascensionCard != null && this.m_DragAudioSource != null && !this.m_DragAudioSource.isPlaying && this.m_ClipUpdateCardDrag != null && this.m_ClipUpdateCardDrag.Length > 0) {
            int random_index = Random.Range(0, this.m_ClipUpdateCardDrag.Length);
            this.m_DragAudioSource.clip = this.m_ClipUpdateCardDrag[random_index];
            this.m_DragAudioSource.Play();
        }
    }

    private void HandleBeginMagnifyCard(CardObject magnifyCard)
    {
        {
            // The magnified card is not inspected; magnify and unmagnify give identical sound
            // choices.
            PlayRandomSoundFromList(m_ClipActionActivateCard);
        }
    }
    
    private void HandleEndMagnifyCard(CardObject magnifyCard)
    {
        this.PlayRandomSoundFromList(m_ClipActionActivateCard);
    }

    ///////////////////////////////////////////////////////////////////////////

    // GAME EVENTS

    private void HandlePlayerSelectedOption(System.IntPtr event_buffer, GameEventFeedback event_feedback)
    {
        // PtrToStructure copies the unmanaged bytes at the pointer into a new struct of the
        // requested type, so the buffer must hold that layout for this event type.
        GameEvent.PlayerSelectedOption player_selected_option = (GameEvent.PlayerSelectedOption)Marshal.PtrToStructure(event_buffer, typeof(GameEvent.PlayerSelectedOption));
    
        // The selection hint is compared with UI mode values; any mode not listed below produces
        // no sound.
        switch (player_selected_option.selection_hint)
        {
            case (int)AscensionDataCache.UiMode.Confirm: {
                this.PlayRandomSoundFromList(m_ClipActionConfirm);
            } break;
            case (int)AscensionDataCache.UiMode.Back: {
                this.PlayRandomSoundFromList(m_ClipActionBack);
            } break;
            
            // All card, hand and locator selection modes share the select set, the same one UI
            // code can play through PlayAudioActionSelect.
            case (int)AscensionDataCache.UiMode.SelectCard:
            case (int)AscensionDataCache.UiMode.SelectCardsInCenterRow:
            case (int)AscensionDataCache.UiMode.SelectCardsFromArea:
            case (int)AscensionDataCache.UiMode.SelectHand:
            case (int)AscensionDataCache.UiMode.SelectHandAnyDestination:
            case (int)AscensionDataCache.UiMode.MoveCardToNumberLocator: {
                this.PlayRandomSoundFromList(m_ClipActionSelect);
            } break;
            
            case (int)AscensionDataCache.UiMode.EndTurn: {
                this.PlayRandomSoundFromList(m_ClipActionEndTurn);
            } break;
            
            // Taking from either row and choosing a card to take or to play share one set.
            case (int)AscensionDataCache.UiMode.TakeCardFromCenterRow:
            case (int)AscensionDataCache.UiMode.TakeCardFromBottomRow:
            case (int)AscensionDataCache.UiMode.SelectCardToTake:
            case (int)AscensionDataCache.UiMode.SelectCardToPlay: {
                this.PlayRandomSoundFromList(m_ClipActionTakeCard);
            } break;
            
            // Choosing an action card and activating a temple reuse the activate-card set that
            // magnify also plays.
            case (int)AscensionDataCache.UiMode.SelectActionCard:
            case (int)AscensionDataCache.UiMode.ActivateTemple: {
                this.PlayRandomSoundFromList(m_ClipActionActivateCard);
            } break;
            
            // Plain and unique banishes from either row share the banish set.
            case (int)AscensionDataCache.UiMode.BanishCenterRow:
            case (int)AscensionDataCache.UiMode.BanishUniqueCenterRow:
            case (int)AscensionDataCache.UiMode.BanishBottomRow:
            case (int)AscensionDataCache.UiMode.BanishUniqueBottomRow: {
                this.PlayRandomSoundFromList(m_ClipActionBanishCard);
            } break;
        }
    }

    private void HandleResetPlayerDiscardPile(System.IntPtr event_buffer, GameEventFeedback event_feedback)
    {
        // The struct is read but no field affects the choice; every discard-pile reset plays the
        // shuffle set.
        GameEvent.ResetPlayerDiscardPile reset_player_discard_pile = (GameEvent.ResetPlayerDiscardPile)Marshal.PtrToStructure(event_buffer, typeof(GameEvent.ResetPlayerDiscardPile));

        this.PlayRandomSoundFromList(m_ClipEventShuffleDeck);
    }

    private void HandleDefeatMonster(System.IntPtr event_buffer, GameEventFeedback event_feedback)
    {
        GameEvent.DefeatMonster defeat_monster = (GameEvent.DefeatMonster)Marshal.PtrToStructure(event_buffer, typeof(GameEvent.DefeatMonster));

        // Checked before any name test, so a missing default defeat array also silences the
        // Cultist and Fanatic branches even though they use other arrays.
        if (m_AudioSource == null || m_AudioDefeatMonster == null) {
            return;
        }

        {
            // The event carries a string key, compared exactly and case-sensitively, first against
            // two special names and then against clip asset names.
            string defeat_monster_audio = defeat_monster.defeat_monster_audio;
            if (defeat_monster_audio == "Cultist") {
                // PlayerPrefs returns 1 when the option key was never saved, so the scream is on
                // by default. Random.Range(1, 10) yields 1 to 9, and only 1 or 2 pass, giving the
                // scream a 2-in-9 chance, about 22 percent; otherwise the plain cultist set plays.
                if (PlayerPrefs.GetInt("Option_Cultist", 1) != 0 && Random.Range(1, 10) <= 2) {
                    this.PlayRandomSoundFromList(m_ClipDefeatCultistScream);
                }
                else {
                    this.PlayRandomSoundFromList(m_ClipDefeatCultist);
                }
            }
            else if (defeat_monster_audio == "Fanatic") {
                this.PlayRandomSoundFromList(m_ClipDefeatFanatic);
            }
            else {
                // Linear search by asset name; the first matching clip plays once and the loop
                // stops, and a string with no matching clip produces silence.
                for (int i = 0; i < m_AudioDefeatMonster.Length; ++i) {
                    if (m_AudioDefeatMonster[i].name == defeat_monster_audio) {
                        m_AudioSource.PlayOneShot(m_AudioDefeatMonster[i]);
                        break;
                    }
                }
            }
        }
    }

    private void HandleAcquireCard(System.IntPtr event_buffer, GameEventFeedback event_feedback)
    {
        // The event identifies the card only by instance ID, so the card manager must resolve it
        // to a scene object before type or name can be read.
        GameEvent.AcquireCard acquire_card = (GameEvent.AcquireCard)Marshal.PtrToStructure(event_buffer, typeof(GameEvent.AcquireCard));

        // Each lookup step returns silently on failure, so an unknown instance ID or an object
        // without a card component plays nothing.
        if (m_CardManager == null) {
            return;
        }
        GameObject card_object = m_CardManager.GetCardFromInstanceID(acquire_card.acquire_card_instance_id, false);
        if (card_object == null) {
            return;
        }
        AscensionCard ascension_card = card_object.GetComponent<AscensionCard>();
        if (ascension_card == null) {
            return;
        }

        // Among Worldshaper cards only the two exact shard names have sounds; any other
        // Worldshaper acquisition stays silent here.
        if (ascension_card.GetCardType() == (int)AscensionCard.Type.Worldshaper) {
            if (ascension_card.GetCardName() == "Energy Shard") {
                this.PlayRandomSoundFromList(m_ClipEventAcquireEnergyShard);
            }
            else if (ascension_card.GetCardName() == "Dark Energy Shard") {
                this.PlayRandomSoundFromList(m_ClipEventAcquireDarkEnergyShard);
            }
        }

        // NOTE: We're assuming that if you acquire the Alosyan Guide from the discard pile (because it was transformed), then you can't just play the card.
        if (acquire_card.acquire_location == (int)AnimationManager.AnimateLocatorType.BottomRowDiscard &&
            ascension_card.GetCardName() == "Alosyan Guide") {
            this.PlayRandomSoundFromList(m_ClipEventAlosyanGuide);
        }
    }

    private void HandleActionEvent(System.IntPtr event_buffer, GameEventFeedback event_feedback)
    {
        GameEvent.ActionEvent action_event = (GameEvent.ActionEvent)Marshal.PtrToStructure(event_buffer, typeof(GameEvent.ActionEvent));
        // The action event type selects a clip set; most cases play a random clip, and types not
        // listed below are silent.
        switch (action_event.action_event_type)
        {
            case (int)GameEvent.ActionEventType.PlayedDay: {
                PlayRandomSoundFromList(m_ClipEventPlayedDayEffect);
            } break;
            case (int)GameEvent.ActionEventType.PlayedNight: {
                PlayRandomSoundFromList(m_ClipEventPlayedNightEffect);
            } break;
            case (int)GameEvent.ActionEventType.GainReputation: {
                PlayRandomSoundFromList(m_ClipEventGainReputation);
            } break;
            case (int)GameEvent.ActionEventType.AcquiredChampion: {
                PlayRandomSoundFromList(m_ClipEventAcquiredChampion);
            } break;
            case (int)GameEvent.ActionEventType.DefeatedHero: {
                PlayRandomSoundFromList(m_ClipEventDefeatedHero);
            } break;
            case (int)GameEvent.ActionEventType.AcquiredPortal: {
                PlayRandomSoundFromList(m_ClipEventAcquiredPortal);
            } break;
            // A rally effect splits by the acting card's type: monsters play the rally-defeat set,
            // every other type the rally-acquire set. Any failed lookup step leaves it silent.
            case (int)GameEvent.ActionEventType.RallyActionEffect: {
                if (m_CardManager != null) {
                    // The card is resolved from the event's instance ID through the same card
                    // manager lookup that acquire events use.
                    GameObject card = m_CardManager.GetCardFromInstanceID(action_event.action_card_instance_id, false);
                    if (card != null) {
                        AscensionCard ascension_card = card.GetComponent<AscensionCard>();
                        if (ascension_card != null) {
                            if (ascension_card.GetCardType() == (int)AscensionCard.Type.Monster) {
                                PlayRandomSoundFromList(m_ClipEventRallyDefeat);
                            }
                            else {
                                PlayRandomSoundFromList(m_ClipEventRallyAcquire);
                            }
                        }
                    }
                }
            } break;
            case (int)GameEvent.ActionEventType.EnergizedConstruct: {
                PlayRandomSoundFromList(m_ClipEventEnergizedConstruct);
            } break;
            case (int)GameEvent.ActionEventType.MovedEnergyCard: {
                PlayRandomSoundFromList(m_ClipEventMovedEnergyCard);
            } break;
            case (int)GameEvent.ActionEventType.PlayLeprechaun: {
                PlayRandomSoundFromList(m_ClipEventPlayLeprechaun);
            } break;
            case (int)GameEvent.ActionEventType.AcquireEmpowerTemple: {
                PlayRandomSoundFromList(m_ClipEventAcquireEmpower);
            } break;
            case (int)GameEvent.ActionEventType.InfestMonster: {
                PlayRandomSoundFromList(m_ClipEventInfestMonster);
            } break;
            case (int)GameEvent.ActionEventType.PlayMonsterFromHand: {
                PlayRandomSoundFromList(m_ClipEventPlayMonsterFromHand);
            } break;
            case (int)GameEvent.ActionEventType.CellBlockE: {
                PlayRandomSoundFromList(m_ClipEventCellBlockE);
            } break;
            case (int)GameEvent.ActionEventType.PrimeDirective: {
                PlayRandomSoundFromList(m_ClipEventPrimeDirective);
            } break;
            case (int)GameEvent.ActionEventType.ThicketFamiliar: {
                PlayRandomSoundFromList(m_ClipEventThicketFamiliar);
            } break;
            case (int)GameEvent.ActionEventType.YukTribeOutcast: {
                PlayRandomSoundFromList(m_ClipEventYukTribeOutcast);
            } break;
            case (int)GameEvent.ActionEventType.GainControlOfNeutralTemple: {
                PlayRandomSoundFromList(m_ClipEventGainControlOfNeutralTemple);
            } break;
            case (int)GameEvent.ActionEventType.GainControlOfOppTemple: {
                PlayRandomSoundFromList(m_ClipEventGainControlOfOppTemple);
            } break;
            case (int)GameEvent.ActionEventType.UseTempleEffect: {
                PlayRandomSoundFromList(m_ClipEventUseTempleEffect);
            } break;
            case (int)GameEvent.ActionEventType.SerenityAction: {
                PlayRandomSoundFromList(m_ClipEventSerenity);
            } break;
            case (int)GameEvent.ActionEventType.EchoAction: {
                PlayRandomSoundFromList(m_ClipEventEcho);
            } break;
            case (int)GameEvent.ActionEventType.JubliantMonk: {
                PlayRandomSoundFromList(m_ClipEventJubliantMonkCardMatch);
            } break;
            case (int)GameEvent.ActionEventType.FistOfDragon: {
                PlayRandomSoundFromList(m_ClipEventFistOfTheDragonMonsterDefeat);
            } break;
            case (int)GameEvent.ActionEventType.ShuffleSelfBackIntoDeck: {
                PlayRandomSoundFromList(m_ClipEventShuffleSelfBackIntoDeck);
            } break;
            case (int)GameEvent.ActionEventType.DiscardEntireDeck: {
                PlayRandomSoundFromList(m_ClipEventDiscardEntireDeck);
            } break;
            // The same guide set also plays from HandleAcquireCard when that card is acquired from
            // the discard pile.
            case (int)GameEvent.ActionEventType.AlosyanGuide: {
                PlayRandomSoundFromList(m_ClipEventAlosyanGuide);
            } break;
            // The plain Delirium event picks a random start clip, matching what
            // PlayDeliriumDieAudio plays for a result of 0.
            case (int)GameEvent.ActionEventType.Delirium: {
                PlayRandomSoundFromList(m_ClipEventDeliriumStart);
            } break;
            case (int)GameEvent.ActionEventType.DeliriumInitialRoll: 
            case (int)GameEvent.ActionEventType.DeliriumRerollMother: 
            case (int)GameEvent.ActionEventType.DeliriumRerollCrown: 
            case (int)GameEvent.ActionEventType.DeliriumRerollFlame: 
            case (int)GameEvent.ActionEventType.DeliriumRerollGate: 
            case (int)GameEvent.ActionEventType.DeliriumRerollStar: {
                // The clip index is the offset of the event type from DeliriumInitialRoll, so
                // DeliriumInitialRoll itself plays index 0 of the start set; offsets at or past
                // that array's length play nothing.
                int audio_index = (action_event.action_event_type - (int)GameEvent.ActionEventType.DeliriumInitialRoll);
                this.PlaySoundFromList(m_ClipEventDeliriumStart, audio_index);
            } break;
            case (int)GameEvent.ActionEventType.Recur: {
                PlayRandomSoundFromList(m_ClipEventRecur);
            } break;
            case (int)GameEvent.ActionEventType.InsightAuction: {
                PlayRandomSoundFromList(m_ClipEventInsightAuction);
            } break;
        }
    }
    
    ///////////////////////////////////////////////////////////////////////////

    // Expeditions

    public void PlayTransformCardSound(AscensionCard transformedCard)
    {
        // Outside code calls this with the card a transform produced; a null card plays nothing.
        if (transformedCard == null) {
            return;
        }
        string transformCardName = transformedCard.GetCardName();
        // Exact, case-sensitive names pick the set: one name gets its own set, five listed names
        // share the transformed-event set, and every other card plays the generic transformed-card
        // set.
        if (transformCardName == "Adayu the Serene") {
            this.PlayRandomSoundFromList(m_ClipEventTransformedAdayu);
        }
        else if (transformCardName == "Dhartha, Eternal Seer" ||
            transformCardName == "Cetra, Celestial Body" ||
            transformCardName == "Forgemother Reysa" ||
            transformCardName == "Emri, Born of Battle" ||
            transformCardName == "Xeron, False Ally") {
            this.PlayRandomSoundFromList(m_ClipEventTransformedEvent);
        }
        else {
            this.PlayRandomSoundFromList(m_ClipEventTransformedCard);
        }
    }
}
