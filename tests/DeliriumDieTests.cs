/*
 * Checks the Delirium die both as the popup ActionPopup_DeliriumDie and as the
 * AscensionDeliriumDie that animation events put on the board. The constructor builds and
 * activates the in-game scene and finds the popup among inactive children; Text and Shown read the
 * popup's private text and button fields by reflection. DieEvent queues a die move for instance
 * 500 and Result queues a roll result, both through AscensionLib. The tests then step frames and
 * check text, rotations, pending events and the clips in the log.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DeliriumDieTests : EngineTest
{
	private readonly GameObject m_InGame;
	private readonly AscensionGame m_Game;
	private readonly ActionPopup_DeliriumDie m_Popup;
	private readonly PopupManager m_Popups;

	public DeliriumDieTests()
	{
		m_InGame = Scenes.BuildInGame();
		m_InGame.SetActive(true);
		m_Game = m_InGame.GetComponent<AscensionGame>();
		m_Popups = m_InGame.GetComponent<PopupManager>();
		// Passing true includes inactive children, since the popup is hidden until opened.
		m_Popup = m_InGame.GetComponentsInChildren<ActionPopup_DeliriumDie>(true)[0];
		Frames(1);
	}

	private string Text(string child)
	{
		return Field<TMPro.TextMeshProUGUI>(m_Popup, child).text;
	}

	private bool Shown(string button)
	{
		return Field<GameObject>(m_Popup, button).activeSelf;
	}

	private static void DieEvent(uint source, uint destination)
	{
		AscensionLib.QueueGameEvent((uint)GameEvent.EVENT_TYPE.OutputEventAnimationDeliriumDie, new GameEvent.OutputEventAnimationDeliriumDie
		{
			delirium_die_instance_id = 500, animation_source_location = source, animation_destination_location = destination
		});
	}

	private static void Result(int player, int face)
	{
		AscensionLib.QueueGameEvent((uint)GameEvent.EVENT_TYPE.DeliriumResult, new GameEvent.DeliriumResult { player_instance_id = player, result = face });
	}

	[Fact]
	public void TheDieButtonAsksThenConfirmRollsAndSettlesOnTheFace()
	{
		m_Game.OnDeliriumDieButtonPress();
		Assert.Same(m_Popup, m_Popups.GetCurrentPopup());
		Assert.Equal("Are you sure you want to spend 5 Insight to roll the Delirium Die?", Text("m_infoText"));

		m_Popup.OnConfirmButtonPress();
		// Confirming sends the pay option to AscensionLib before any frame runs.
		Assert.Equal(SelectionHint.PAY_FOR_DELIRIUM_DIE, AscensionLib.LastSelectedOption);
		Frames(1);
		// Faces run from 1 to 5, so face - 1 below indexes the result strings and finish
		// rotations.
		int face = Field<int>(m_Popup, "m_storedResults");
		Assert.InRange(face, 1, 5);
		Assert.Contains("audio: ClipEventDeliriumStart", m_Log.ToString());

		// The close button shows only once the spin has ended.
		FramesUntil(() => Shown("m_buttonClose"));
		Assert.Equal("Roll Results:", Text("m_titleText"));
		Assert.Equal(Field<string[]>(m_Popup, "m_resultsStrings")[face - 1], Text("m_infoText"));
		Assert.Equal(Quaternion.Euler(Field<Vector3[]>(m_Popup, "m_finishPositions")[face - 1]), Field<Transform>(m_Popup, "m_deliriumDie").localRotation);
		Assert.Contains("audio: ClipEventDeliriumResult " + face, m_Log.ToString());

		m_Popup.OnCloseButtonPress();
		Assert.Null(m_Popups.GetCurrentPopup());
		Assert.False(m_Popup.gameObject.activeSelf);
	}

	[Fact]
	public void ThePopupHoldsGameEventsUntilNonBlockingAndCancelChoosesNothing()
	{
		m_Game.OnDeliriumDieButtonPress();
		// While the popup blocks, the result event stays pending for three frames; non-blocking
		// mode lets the next frame consume it.
		Result(0, 0);
		Frames(3);
		Assert.Equal(1, AscensionLib.PendingGameEventCount);
		m_Popup.SetNonBlockingMode();
		Frames(1);
		Assert.Equal(0, AscensionLib.PendingGameEventCount);

		m_Popup.OnCancelButtonPress();
		// Cancel selects no option, leaving 0.
		Assert.Equal(0, AscensionLib.LastSelectedOption);
		Assert.Null(m_Popups.GetCurrentPopup());
	}

	[Fact]
	public void SkippingLandsOnTheFaceAtOnceAndDismissStopsTheSpin()
	{
		m_Popups.SetPopup(EPopups.DELIRIUM_DIE);
		// Skipping to face 3 shows its text and the close button at once; index 2 holds face 3's
		// finish rotation.
		m_Popup.ForceResultsEnd(3);
		Assert.Equal("The Flame", Text("m_infoText"));
		Assert.True(Shown("m_buttonClose"));
		Assert.Equal(Quaternion.Euler(Field<Vector3[]>(m_Popup, "m_finishPositions")[2]), Field<Transform>(m_Popup, "m_deliriumDie").localRotation);

		m_Popup.DisplayResults(2);
		Frames(5);
		// The popup is dismissed mid-spin, the speed is read and the object reactivated; ten more
		// frames leave the speed unchanged, so the spin does not start again.
		m_Popup.DismissPopup();
		float speed = Field<float>(m_Popup, "m_currentRotateSpeed");
		m_Popup.gameObject.SetActive(true);
		Frames(10);
		Assert.Equal(speed, Field<float>(m_Popup, "m_currentRotateSpeed"));
	}

	[Fact]
	public void TheBoardDieShowsWhileItRollsAndHidesWhenTheRollEnds()
	{
		GameObject button = Field<GameObject>(m_InGame.GetComponent<AscensionAnimationManager>(), "m_DisableDeliriumDieButton");
		DieEvent(25, 26);
		Frames(1);
		// The server confirms the move, so the game does not wait on the die.
		AscensionLib.NetworkConfirmCount = 1;
		AscensionDeliriumDie die = Assert.Single(m_InGame.GetComponentsInChildren<AscensionDeliriumDie>(false));
		// The spawned die registers as the locator for location 24 and its own instance ID, 500.
		Assert.Same(die.GetComponent<AnimationLocator>(), m_InGame.GetComponent<AscensionAnimationManager>().GetAnimationLocator(24, 500));
		Assert.False(button.activeSelf);
		Assert.Contains("audio: ClipEventDeliriumStart", m_Log.ToString());

		Image face = die.GetComponentsInChildren<Image>(true)[0];
		System.Collections.Generic.HashSet<string> faces = new System.Collections.Generic.HashSet<string>();
		// Forty frames of rolling show more than one face sprite and never face 0.
		for (int i = 0; i < 40; i++)
		{
			Frames(1);
			faces.Add(face.sprite.name);
		}
		Assert.True(faces.Count > 1);
		Assert.DoesNotContain("DieFace 0", faces);

		DieEvent(26, 25);
		// The return move and a result of 4 leave the die in the scene with face 4 showing.
		Result(1, 4);
		FramesUntil(() => AscensionLib.PendingGameEventCount == 0);
		Assert.Single(m_InGame.GetComponentsInChildren<AscensionDeliriumDie>(true));
		Assert.Equal("DieFace 4", face.sprite.name);
		Assert.Contains("audio: ClipEventDeliriumResult 4", m_Log.ToString());

		// After a second confirm, a result for player 0 ends the roll: the die is hidden and
		// returned under the scene root, and the button shows again.
		AscensionLib.NetworkConfirmCount = 2;
		Result(0, 0);
		FramesUntil(() => AscensionLib.PendingGameEventCount == 0);
		Assert.False(die.gameObject.activeSelf);
		Assert.Same(m_InGame.transform, die.transform.parent);
		Assert.True(button.activeSelf);
	}

	[Fact]
	public void AThreeDimensionalDieTurnsToTheResultsAngles()
	{
		GameObject prefab = Field<GameObject>(m_InGame.GetComponent<AscensionAnimationManager>(), "m_DeliriumDiePrefab");
		AscensionDeliriumDie script = prefab.GetComponent<AscensionDeliriumDie>();
		// Fields are set on the prefab before the die spawns, so the spawned copy has a 3D child,
		// three finish angles, a finish time and a rotate speed.
		PlayerLoop.SetField(script, "m_DeliriumDie3D", Scenes.Make("Die3D", prefab.transform).transform);
		PlayerLoop.SetField(script, "m_DeliriumDie3DFinishPositions", new[] { Vector3.zero, new Vector3(90f, 0f, 0f), new Vector3(0f, 90f, 0f) });
		PlayerLoop.SetField(script, "m_FinishTime", 0.5f);
		PlayerLoop.SetField(script, "m_MaxRotateSpeed", 720f);
		DieEvent(25, 26);
		Result(1, 2);
		Frames(60);

		// The test reads the 3D die as child 1 and expects result 2 to take the angles at array
		// index 2.
		Transform die3D = m_InGame.GetComponentsInChildren<AscensionDeliriumDie>(false)[0].transform.GetChild(1);
		Assert.Equal(Quaternion.Euler(0f, 90f, 0f), die3D.localRotation);
	}

	[Fact]
	public void ADieLandingWhereNoScaleIsSetKeepsItsSize()
	{
		AnimationLocator destination = m_InGame.GetComponent<AscensionAnimationManager>().GetAnimationLocator(26, 0);
		// A display scale of 0 at the destination marks it as setting no scale.
		PlayerLoop.SetField(destination, "m_CardDisplayScale", 0f);
		DieEvent(25, 26);
		Frames(60);

		AscensionDeliriumDie die = m_InGame.GetComponentsInChildren<AscensionDeliriumDie>(false)[0];
		Assert.Same(destination.transform, die.transform.parent);
		// The die lands under the destination and keeps its scale of 1.
		Assert.Equal(1f, die.transform.localScale.x);
	}
}
