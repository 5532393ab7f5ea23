/*
 * Checks two ways the game fits cards to the screen. The first test announces a hero card through
 * a queued animation event and expects a locator near the screen edge to be pulled back inside,
 * while a centred one is left alone. The second test expects card places to take their scale from
 * per-aspect tables, chosen by Screen.width and Screen.height.
 */
using UnityEngine;
using Xunit;

public class ScreenFitTests : EngineTest
{
	/// <summary>
	/// Registers a hero card and queues an animation event that moves it between locations 7 and 3;
	/// the test pairs source instance 0 with locator (31, 0) and instance 1 with locator (31, 1).
	/// </summary>
	private static void Announce(int card, int centreRowInstance)
	{
		AscensionLib.AddCard(card, "Card " + card, (int)AscensionCard.Type.Hero, 0);
		AscensionLib.QueueGameEvent((uint)GameEvent.EVENT_TYPE.OutputEventAnimationCard, new GameEvent.OutputEventAnimationCard
		{
			card_instance_id = (uint)card, animation_source_location = 7, animation_source_instance_id = (uint)centreRowInstance,
			animation_destination_location = 3, animation_destination_instance_id = 2, animation_event_hint = 1, animation_extra_data = 2
		});
	}

	[Fact]
	public void AnAnnouncementCrossingTheEdgesIsPulledThirtyPixelsInside()
	{
		Scenes.BuildAll("key");
		Frames(1);
		ScreenManager.instance.LoadIntoGameScreen(1);
		Frames(1);
		AnimationManager manager = Object.FindObjectOfType<AnimationManager>();
		Transform outside = manager.GetAnimationLocator(31, 0).transform;
		Transform inside = manager.GetAnimationLocator(31, 1).transform;
		// The first locator's parent is pushed far off-centre so its rect crosses the edges, while
		// the second stays centred.
		outside.parent.localPosition = new Vector3(900f, 400f, 0f);
		inside.parent.localPosition = Vector3.zero;

		Announce(301, 0);
		Frames(1);
		// The whole correction lands in the locator's own localPosition, offsetting its parent's
		// (900, 400).
		Assert.Equal(new Vector3(-170f, -190f, 0f), outside.localPosition);
		Vector3[] corners = new Vector3[4];
		outside.GetComponent<RectTransform>().GetWorldCorners(corners);
		// Corner 2 is the top-right; the added -10 cancels a screen depth of 10, leaving only x
		// and y to compare.
		Assert.Equal(new Vector3(1890f, 1050f, 0f), Camera.main.WorldToScreenPoint(corners[2]) + new Vector3(0f, 0f, -10f));

		// The first announcement must finish pausing the manager before the second is queued.
		FramesUntil(() => !manager.PauseForAnimationManager());
		Announce(302, 1);
		Frames(1);
		// A locator already inside the screen keeps a zero offset.
		Assert.Equal(Vector3.zero, inside.localPosition);
	}

	private static Transform CardPlace(ECardDisplayState state, float[] fullSize, float[] halfHeight)
	{
		// Fields are set while the object is inactive, and Unity defers Awake on added components
		// until activation, so the adjuster reads the injected tables.
		GameObject place = new GameObject("Place");
		place.SetActive(false);
		place.transform.localScale = new Vector3(2f, 2f, 7f);
		PlayerLoop.SetField(place.AddComponent<AscensionAnimationLocator>(), "m_CardDisplayState", state);
		AdjustCardScaleForAspectRatio adjust = place.AddComponent<AdjustCardScaleForAspectRatio>();
		PlayerLoop.SetField(adjust, "m_AdjustScaleFullSize", fullSize);
		PlayerLoop.SetField(adjust, "m_AdjustScaleHalfHeight", halfHeight);
		place.SetActive(true);
		return place.transform;
	}

	[Fact]
	public void TheCardScaleComesFromTheTableOfTheScreensShape()
	{
		new GameObject("Platform").AddComponent<PlatformManager>();
		float[] fullSize = { 0.8f, 0.85f, 0.9f, 1.0f, 1.1f };
		float[] halfHeight = { 0.4f, 0.45f, 0.5f, 0.5f, 0.55f };
		// A 4:3 screen picks the first table entry: full 0.8, half 0.4, replacing x and y but
		// keeping z at 7.
		Screen.width = 1024;
		Screen.height = 768;
		Transform full = CardPlace(ECardDisplayState.DISPLAY_FULL, fullSize, halfHeight);
		Transform half = CardPlace(ECardDisplayState.DISPLAY_HALF, fullSize, halfHeight);
		Frames(1);
		Assert.Equal(new Vector3(0.8f, 0.8f, 7f), full.localScale);
		Assert.Equal(new Vector3(0.4f, 0.4f, 7f), half.localScale);

		Screen.width = 2560;
		Screen.height = 1080;
		// At 2560x1080 the aspect selects the fifth entry, so a two-entry table leaves the
		// starting scale of 2 untouched, while the full table gives 1.1.
		Transform past = CardPlace(ECardDisplayState.DISPLAY_FULL, new[] { 0.8f, 0.85f }, halfHeight);
		Transform wide = CardPlace(ECardDisplayState.DISPLAY_FULL, fullSize, halfHeight);
		Frames(1);
		Assert.Equal(new Vector3(2f, 2f, 7f), past.localScale);
		Assert.Equal(new Vector3(1.1f, 1.1f, 7f), wide.localScale);
	}
}
