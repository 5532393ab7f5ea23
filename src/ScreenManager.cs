/*
 * Keeps a stack of screen objects. Pushing sends the current top OnExitMenu with true, then
 * activates the new screen and sends it OnEnterMenu; popping sends the top OnExitMenu with false,
 * hides it and sends OnEnterMenu to the screen now on top. Awake hides every listed screen and
 * Start pushes the first one. LoadIntoGameScreen empties the whole stack before pushing the game
 * screen.
 */
using System.Collections.Generic;
using RentaBex.CrossPromo.Plugin.Manager;
using UnityEngine;

/// <summary>
/// A stack of screens (scene objects found by name). The screen on top is entered; one pushed
/// over it leaves it shown underneath.
/// </summary>
public class ScreenManager : MonoBehaviour
{
	public static ScreenManager instance;
	public static string s_shortFilename;
	public static string s_fullFilename;

	private const string k_GameScene = "InGame";

	[SerializeField]
	private GameObject[] m_Scenes;
	[SerializeField]
	private string m_FirstScene;

	private List<GameObject> m_SceneStack = new List<GameObject>();

	private void Awake()
	{
		instance = this;
		// Every entry must be set; a null entry throws here.
		foreach (GameObject scene in m_Scenes)
		{
			scene.SetActive(false);
		}
	}

	private void Start()
	{
		PushScene(m_FirstScene);
	}

	public GameObject GetScene(string sceneName)
	{
		foreach (GameObject scene in m_Scenes)
		{
			if (scene.name == sceneName)
			{
				return scene;
			}
		}
		return null;
	}

	public void PushScene(string sceneName, string analyticsSource = null)
	{
		GameObject scene = GetScene(sceneName);
		if (scene == null)
		{
			Debug.LogError("ScreenManager: no scene " + sceneName);
			return;
		}
		if (m_SceneStack.Count > 0)
		{
			// The flag is true when a screen is only covered and false when it is removed, so a
			// screen can tell the two apart; SendMessage needs a receiver on the object, or Unity
			// logs an error.
			m_SceneStack[m_SceneStack.Count - 1].SendMessage("OnExitMenu", true);
		}
		m_SceneStack.Add(scene);
		scene.SetActive(true);
		scene.SendMessage("OnEnterMenu");
		if (analyticsSource != null)
		{
			AnalyticsManager.instance.SetCurrentScreen(sceneName, analyticsSource);
		}
		Debug.Log("Screen: " + sceneName);
	}

	public void PopScene()
	{
		// An empty stack throws here, so a pop must match an earlier push.
		GameObject top = m_SceneStack[m_SceneStack.Count - 1];
		top.SendMessage("OnExitMenu", false);
		top.SetActive(false);
		m_SceneStack.RemoveAt(m_SceneStack.Count - 1);
		if (m_SceneStack.Count > 0)
		{
			m_SceneStack[m_SceneStack.Count - 1].SendMessage("OnEnterMenu");
		}
	}

	public void LoadIntoGameScreen(int roundNumber)
	{
		// Covered screens get OnExitMenu too, so none stays active under the game screen.
		foreach (GameObject scene in m_SceneStack)
		{
			scene.SendMessage("OnExitMenu", false);
			scene.SetActive(false);
		}
		m_SceneStack.Clear();
		PushScene(k_GameScene);
		AscensionGame game = GetScene(k_GameScene).GetComponent<AscensionGame>();
		if (game != null)
		{
			game.SetRoundNumber(roundNumber);
		}
	}
}
