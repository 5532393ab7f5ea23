/*
 * Drives AscensionAnimationManager through queued AscensionLib game events in a freshly built
 * in-game scene. Place registers a card, fetches its object from AscensionCardManager and parents
 * it under the locator for a location and instance. CardEvent queues a card animation event, and
 * Settle steps frames until the manager stops asking the game to pause. Tests then check where the
 * object ended up, which callbacks fired, how many events stay pending, and what rates and pauses
 * follow the speed preference. Locator objects carry the name "Locator location/instance", which
 * the parent-name checks rely on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AnimationTests : EngineTest
{
	private readonly GameObject m_InGame;
	private readonly AscensionAnimationManager m_Manager;
	private readonly AscensionCardManager m_Cards;

	public AnimationTests()
	{
		m_InGame = Scenes.BuildInGame();
		m_InGame.SetActive(true);
		m_Manager = m_InGame.GetComponent<AscensionAnimationManager>();
		m_Cards = m_InGame.GetComponent<AscensionCardManager>();
		// One frame after activation lets the scene's components start before any test queues
		// events.
		Frames(1);
	}

	private GameObject Place(int card, int location, int instance, int type = (int)AscensionCard.Type.Hero)
	{
		AscensionLib.AddCard(card, "Card " + card, type, (ushort)AscensionCard.Faction.Void);
		GameObject cardObject = m_Cards.GetCardFromInstanceID(card, true);
		// With worldPositionStays false the card takes the locator's frame, so it starts the
		// animation from its source locator.
		cardObject.transform.SetParent(m_Manager.GetAnimationLocator(location, instance).transform, false);
		cardObject.SetActive(true);
		return cardObject;
	}

	/// <summary>
	/// Only the fields a test passes differ from zero; effect, hint and extra default to 0.
	/// </summary>
	private static void CardEvent(int card, int source, int sourceInstance, int destination, int destinationInstance, uint effect = 0, uint hint = 0, uint extra = 0)
	{
		AscensionLib.QueueGameEvent((uint)GameEvent.EVENT_TYPE.OutputEventAnimationCard, new GameEvent.OutputEventAnimationCard
		{
			card_instance_id = (uint)card, animation_source_location = (uint)source, animation_source_instance_id = (uint)sourceInstance,
			animation_destination_location = (uint)destination, animation_destination_instance_id = (uint)destinationInstance,
			animation_event_hint = hint, animation_extra_data = extra, effect_type = effect
		});
	}

	private void Settle()
	{
		// The first frame gives the manager the queued event before the pause is checked, since it
		// may not be pausing yet.
		Frames(1);
		FramesUntil(() => !m_Manager.PauseForAnimationManager());
	}

	[Fact]
	public void ACardEventMovesTheCardFromTheCentreRowToTheDiscardPile()
	{
		List<string> calls = new List<string>();
		m_Manager.AddOnBeginAnimationCallback((obj, flags, src, srcInstance, dst, dstInstance) => calls.Add("begin " + obj.name + " " + src + ">" + dst));
		m_Manager.AddOnEndAnimationCallback((obj, flags, src, srcInstance, dst, dstInstance) => calls.Add("end " + obj.name + " " + src + ">" + dst));
		GameObject card = Place(101, 7, 0);

		CardEvent(101, 7, 0, 3, 1, effect: 3);
		// Three frames in, the card is still under its source locator; the move completes only
		// while Settle runs.
		Frames(3);
		Assert.Equal("Locator 7/0", card.transform.parent.name);
		Settle();

		// The begin and end callbacks each fire once, in that order, with the event's source and
		// destination locations.
		Assert.Equal(new[] { "begin Card 101 7>3", "end Card 101 7>3" }, calls);
		Assert.Equal("Locator 3/1", card.transform.parent.name);
		Assert.Equal(m_Manager.GetAnimationLocator(3, 1).transform.position, card.transform.position);
	}

	[Fact]
	public void AnotherPlayersDiscardIsAnnouncedThenGoesOn()
	{
		GameObject card = Place(102, 1, 2);
		// The second event is queued behind the first and stays pending while the first card
		// moves.
		CardEvent(102, 1, 2, 3, 2, hint: 2, extra: 2);
		CardEvent(102, 3, 2, 1, 2);
		Frames(1);

		Assert.Equal(1, AscensionLib.PendingGameEventCount);
		// With hint 2 and extra 2, the test expects the entry's destination locator index to be 35
		// rather than the event's location 3.
		Assert.Equal(35, m_Manager.GetCurrentAnimationEntry(card.GetComponent<AnimateObject>()).m_DestinationLocatorIndex);
		FramesUntil(() => card.transform.parent.name == "Locator 3/2");
		// Even after the card reaches Locator 3/2, the second event is held until the pause ends.
		Assert.Equal(1, AscensionLib.PendingGameEventCount);
		Settle();
		Frames(1);
		Assert.Equal(0, AscensionLib.PendingGameEventCount);
	}

	[Fact]
	public void ADefeatedCultistMovesAsATemporaryCopy()
	{
		GameObject card = Place(103, 6, 0, (int)AscensionCard.Type.Monster);
		CardEvent(103, 6, 0, 9, 0, hint: 4);
		Frames(1);

		// The original is hidden under CardLimbo, and a different AscensionCard, the only active
		// one, makes the move in its place.
		Assert.False(card.activeSelf);
		Assert.Equal("CardLimbo", card.transform.parent.name);
		AnimateObject copy = Assert.Single(m_InGame.GetComponentsInChildren<AscensionCard>(false));
		Assert.NotSame(card.GetComponent<AscensionCard>(), copy);
		Settle();
		Frames(1);
		// Unity's overloaded == reports a destroyed object as null, so this checks that the copy
		// was destroyed; the instance ID still maps to the original.
		Assert.True(copy == null);
		Assert.Same(card, m_Cards.GetCardFromInstanceID(103, false));
	}

	[Fact]
	public void ADrawnCardTurnsFaceUpOnlyOnceItsMoveIsConfirmed()
	{
		GameObject card = Place(104, 2, 1);
		// The card starts face down, and child 0 is the face whose rotation shows which side is
		// up.
		card.GetComponent<AscensionCard>().DisplayCardBack(true, true);
		Transform face = card.transform.GetChild(0);
		CardEvent(104, 2, 1, 1, 1, effect: 2);
		Frames(1);
		CardEvent(104, 1, 1, 5, 1);
		// After sixty frames the card has arrived, but its face stays turned 180 degrees about Y,
		// the game stays paused and the second event waits.
		Frames(60);

		Assert.Equal("Locator 1/1", card.transform.parent.name);
		Assert.Equal(Quaternion.Euler(0f, 180f, 0f), face.localRotation);
		Assert.True(m_Manager.PauseForAnimationManager());
		Assert.Equal(1, AscensionLib.PendingGameEventCount);

		// Once the confirm count is set, the face turns back to identity and the held event is
		// consumed.
		AscensionLib.NetworkConfirmCount = 1;
		Frames(60);
		Assert.Equal(Quaternion.identity, face.localRotation);
		Assert.Equal(0, AscensionLib.PendingGameEventCount);
	}

	[Fact]
	public void TheGlowTakesTheEffectsColour()
	{
		GameObject card = Place(105, 7, 0);
		Image glow = card.GetComponentsInChildren<Image>(true)[0];
		Color yellow = new Color32(255, 255, 0, 255);
		Color white = Color.white;

		CardEvent(105, 7, 0, 7, 1, effect: 5);
		Settle();
		Assert.True(glow.gameObject.activeSelf);
		// Colours are compared as text because the Color32 conversion yields floats; ToString
		// rounds them, so equal colours match.
		Assert.Equal(yellow.ToString(), glow.color.ToString());

		// An unrecognised effect, 99 here, gives a white glow.
		CardEvent(105, 7, 1, 7, 0, effect: 99);
		Settle();
		Assert.Equal(white.ToString(), glow.color.ToString());

		// Effect 0 hides the glow.
		CardEvent(105, 7, 0, 7, 1, effect: 0);
		Settle();
		Assert.False(glow.gameObject.activeSelf);
	}

	[Fact]
	public void ATokenFliesToThePoolAndIsLeftOutOfTheTotalsOnlyWhileItFlies()
	{
		AscensionLib.QueueGameEvent((uint)GameEvent.EVENT_TYPE.OutputEventAnimationResource, new GameEvent.OutputEventAnimationResource
		{
			animation_type = 5, extra_data = 3, animation_source_instance_id = 1
		});
		Frames(2);
		AscensionResource token = Assert.Single(m_InGame.GetComponentsInChildren<AscensionResource>(false));
		GameData.WorldData world = new GameData.WorldData { honor_token_pool = 10 };
		// extra_data 3 is the amount the test expects taken off while the token flies: a pool of
		// 10 becomes 7.
		m_Manager.SubtractAnimatingResources(ref world, 0, 0);
		Assert.Equal(7, world.honor_token_pool);

		Settle();
		Frames(1);
		world.honor_token_pool = 10;
		m_Manager.SubtractAnimatingResources(ref world, 0, 0);
		// Once the token has landed and been destroyed, nothing is subtracted.
		Assert.Equal(10, world.honor_token_pool);
		Assert.True(token == null);
	}

	[Fact]
	public void RatesAndPausesFollowTheAnimationSpeed()
	{
		AnimateObject probe = m_InGame.AddComponent<AnimateObject>();
		// Each array holds the expected value for speeds 0, 1 and 2. Dragged rates are 1.5 times
		// card rates, for example 384 × 1.5 = 576. The pauses run from the second argument, 2.0 at
		// speed 0, through 1.2, to the first argument, 0.4 at speed 2.
		float[] card = { 384f, 1024f, 2175.49f }, resource = { 384f, 1024f, 1664f }, die = { 256f, 384f, 512f }, dragged = { 576f, 1536f, 3263.23f }, pause = { 2.0f, 1.2f, 0.4f };
		for (int speed = 0; speed <= 2; speed++)
		{
			PlayerPrefs.SetFloat("Option_AnimationSpeed", speed);
			// The setters are called again after each change, so the probe takes the rates for the
			// speed just stored.
			m_Manager.SetAnimationRatesCard(probe);
			// Precision 1 compares after rounding to one decimal place, which covers values such
			// as 2175.49.
			Assert.Equal(card[speed], probe.GetAnimateMovementRateXY(), 1);
			m_Manager.SetAnimationRatesResource(probe);
			Assert.Equal(resource[speed], probe.GetAnimateMovementRateXY(), 1);
			m_Manager.SetAnimationRatesDeliriumDie(probe);
			Assert.Equal(die[speed], probe.GetAnimateMovementRateXY(), 1);
			m_Manager.SetAnimationRatesReturnDragObject(probe);
			Assert.Equal(dragged[speed], probe.GetAnimateMovementRateXY(), 1);
			Assert.Equal(pause[speed], m_Manager.AdjustAnimationPauseTime(0.4f, 2.0f), 4);
		}
	}

	[Fact]
	public void ACardWhoseDestinationHasNoLocatorIsHidden()
	{
		GameObject card = Place(106, 7, 0);
		// Location 30 has no locator, and the test expects the card hidden after one frame.
		CardEvent(106, 7, 0, 30, 0);
		Frames(1);
		Assert.False(card.activeSelf);
	}
}
