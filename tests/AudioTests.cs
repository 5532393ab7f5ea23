/*
 * Checks which audio clips the in-game scene plays by reading the lines starting "audio: " that
 * reach the captured console log. Place puts a card under a locator, Move queues a card animation
 * event for it and settles, and Queue sends any other game event. Settle steps frames until the
 * animation manager stops pausing and AscensionLib has no pending events. Played turns the log
 * into a list of clip-list names and clears it, so each assertion sees only the clips played since
 * the previous one.
 */
using System.Collections.Generic;
using System.Linq;
using SyneNo;
using UnityEngine;
using Xunit;

public class AudioTests : EngineTest
{
	private readonly GameObject m_InGame;
	private readonly AscensionAudioHandlerIngame m_Audio;

	public AudioTests()
	{
		m_InGame = Scenes.BuildInGame();
		m_InGame.SetActive(true);
		m_Audio = m_InGame.GetComponent<AscensionAudioHandlerIngame>();
		Frames(1);
	}

	// The clip lists played since the last call (a clip is "<list> <n>").
	private List<string> Played()
	{
		// Seven characters is the length of "audio: ", so the substring is the clip text alone.
		List<string> played = m_Log.ToString().Split('\n').Where(line => line.StartsWith("audio: ")).Select(line => line.Substring(7).Trim()).ToList();
		// Clearing the buffer means any check of the raw log that includes a clip number must come
		// before Played.
		m_Log.GetStringBuilder().Clear();
		// A trailing " n" names one clip of a list and is cut off: "ClipEventDeliriumResult 2"
		// gives "ClipEventDeliriumResult". Only the last character is tested, so "Rat King" stays
		// whole.
		return played.Select(clip => clip.Contains(' ') && char.IsDigit(clip[clip.Length - 1]) ? clip.Substring(0, clip.LastIndexOf(' ')) : clip).ToList();
	}

	private GameObject Place(int card, int type, AscensionCard.Faction factions, int location, int instance, string name = null)
	{
		AscensionLib.AddCard(card, name ?? "Card " + card, type, (ushort)factions);
		GameObject cardObject = m_InGame.GetComponent<AscensionCardManager>().GetCardFromInstanceID(card, true);
		cardObject.transform.SetParent(m_InGame.GetComponent<AscensionAnimationManager>().GetAnimationLocator(location, instance).transform, false);
		cardObject.SetActive(true);
		return cardObject;
	}

	private void Move(int card, int source, int destination, uint effect = 0)
	{
		AscensionLib.QueueGameEvent((uint)GameEvent.EVENT_TYPE.OutputEventAnimationCard, new GameEvent.OutputEventAnimationCard
		{
			card_instance_id = (uint)card, animation_source_location = (uint)source, animation_destination_location = (uint)destination, effect_type = effect
		});
		Settle();
	}

	private void Settle()
	{
		Frames(1);
		// Unlike the animation tests, this also waits for the pending count to reach zero, so
		// queued non-animation events have played as well.
		FramesUntil(() => !m_InGame.GetComponent<AscensionAnimationManager>().PauseForAnimationManager() && AscensionLib.PendingGameEventCount == 0);
	}

	[Fact]
	public void ACardAcquiredFromTheCentreRowPlaysTheClipOfItsType()
	{
		Place(201, (int)AscensionCard.Type.Hero, 0, 7, 0);
		Place(202, (int)AscensionCard.Type.Construct, 0, 7, 1);
		Place(203, (int)AscensionCard.Type.Monster, 0, 7, 2);
		Move(201, 7, 3);
		Move(202, 7, 3);
		Move(203, 7, 3);
		// Each acquisition gives a slide clip and then an end clip chosen by card type; the
		// monster gets the general acquire clip.
		Assert.Equal(new[] { "ClipStartAnimCardSlide", "ClipEndAnimCardAcquireHero", "ClipStartAnimCardSlide", "ClipEndAnimCardAcquireConstruct", "ClipStartAnimCardSlide", "ClipEndAnimCardAcquire" }, Played());
	}

	[Fact]
	public void MoveSoundsFollowTheFlagsTheDestinationAndTheFactions()
	{
		Place(204, (int)AscensionCard.Type.Hero, 0, 2, 0);
		// Effect 9 gives two start clips before the end clip.
		Move(204, 2, 10, effect: 9);
		Assert.Equal(new[] { "ClipStartAnimCardFate", "ClipStartAnimCardDeck", "ClipEndAnimPlayedArea" }, Played());

		// The hero with two factions plays the Lifebound clip, and the monster plays the monster
		// clip.
		Place(205, (int)AscensionCard.Type.Hero, AscensionCard.Faction.Lifebound | AscensionCard.Faction.Mechana, 12, 0);
		Move(205, 12, 13);
		Place(206, (int)AscensionCard.Type.Monster, 0, 12, 0);
		Move(206, 12, 13);
		Assert.Equal(new[] { "ClipEndAnimEventLifebound", "ClipEndAnimEventMonster" }, Played());

		AscensionLib.QueueGameEvent((uint)GameEvent.EVENT_TYPE.OutputEventAnimationResource, new GameEvent.OutputEventAnimationResource
		{
			animation_type = (uint)AscensionResource.ResourceType.Power, extra_data = 2, animation_destination_instance_id = 1
		});
		Settle();
		Assert.Equal(new[] { "ClipEndAnimResourcePower" }, Played());
	}

	private static void Queue<T>(GameEvent.Type type, T data) where T : struct
	{
		AscensionLib.QueueGameEvent((uint)type, data);
	}

	[Fact]
	public void GameEventsPlayTheirClips()
	{
		// With screams off, all thirty cultist defeats give the plain clip.
		PlayerPrefs.SetInt("Option_Cultist", 0);
		for (int i = 0; i < 30; i++)
		{
			Queue(GameEvent.Type.DefeatMonster, new GameEvent.DefeatMonster { defeat_monster_audio = "Cultist" });
		}
		Settle();
		Assert.Equal(Enumerable.Repeat("ClipDefeatCultist", 30), Played());
		// With screams on, sixty defeats run, and the test needs only one scream among them.
		PlayerPrefs.SetInt("Option_Cultist", 1);
		for (int i = 0; i < 60; i++)
		{
			Queue(GameEvent.Type.DefeatMonster, new GameEvent.DefeatMonster { defeat_monster_audio = "Cultist" });
		}
		Settle();
		Assert.Contains("ClipDefeatCultistScream", Played());

		// The monster's own audio name is expected back unchanged as the clip name.
		Queue(GameEvent.Type.DefeatMonster, new GameEvent.DefeatMonster { defeat_monster_audio = "Rat King" });
		Place(207, (int)AscensionCard.Type.Worldshaper, 0, 6, 0, "Energy Shard");
		Queue(GameEvent.Type.AcquireCard, new GameEvent.AcquireCard { acquire_card_instance_id = 207, acquire_location = 6 });
		Place(208, (int)AscensionCard.Type.Monster, 0, 6, 1);
		Queue(GameEvent.Type.AscensionActionEvent, new GameEvent.ActionEvent { action_event_type = (int)GameEvent.ActionEventType.RallyActionEffect, action_card_instance_id = 208 });
		Queue(GameEvent.Type.AscensionActionEvent, new GameEvent.ActionEvent { action_event_type = (int)GameEvent.ActionEventType.DeliriumRerollCrown });
		Queue(GameEvent.Type.PlayerSelectedOption, new GameEvent.PlayerSelectedOption { selection_hint = (int)AscensionDataCache.UiMode.EndTurn });
		Settle();
		// Checked on the raw log before Played clears it; the start clip is expected as variant 3.
		Assert.Contains("audio: ClipEventDeliriumStart 3", m_Log.ToString());
		Assert.Equal(new[] { "Rat King", "ClipEventAcquireEnergyShard", "ClipEventRallyDefeat", "ClipEventDeliriumStart", "ClipActionEndTurn" }, Played());
	}

	[Fact]
	public void CallsFromOtherCodePlayTheirClips()
	{
		DragObject card = Place(209, (int)AscensionCard.Type.Hero, 0, 1, 1).GetComponent<DragObject>();
		DragManager drag = m_InGame.GetComponent<DragManager>();
		// Beginning a drag and updating at once give only the start clip; after thirty frames,
		// another update gives the update clip.
		drag.BeginDrag(card);
		drag.UpdateDrag(card);
		Assert.Equal(new[] { "ClipStartCardDrag" }, Played());
		Frames(30);
		drag.UpdateDrag(card);
		Assert.Equal(new[] { "ClipUpdateCardDrag" }, Played());

		// Three die calls give two clips, start and result 2, and the test expects nothing from 7.
		m_Audio.PlayDeliriumDieAudio(0);
		m_Audio.PlayDeliriumDieAudio(2);
		m_Audio.PlayDeliriumDieAudio(7);
		Assert.Contains("audio: ClipEventDeliriumResult 2", m_Log.ToString());
		// The transformed card's name picks the clip, and any other name gives the general card
		// clip.
		m_Audio.PlayTransformCardSound(Place(210, 1, 0, 1, 1, "Adayu the Serene").GetComponent<AscensionCard>());
		m_Audio.PlayTransformCardSound(Place(211, 1, 0, 1, 1, "Xeron, False Ally").GetComponent<AscensionCard>());
		m_Audio.PlayTransformCardSound(Place(212, 1, 0, 1, 1).GetComponent<AscensionCard>());
		Assert.Equal(new[] { "ClipEventDeliriumStart", "ClipEventDeliriumResult", "ClipEventTransformedAdayu", "ClipEventTransformedEvent", "ClipEventTransformedCard" }, Played());
	}
}
