using Steamworks;
using UnityEngine;

/// <summary>
/// Starts the Steam client's API, runs its callbacks each frame and shuts it down.
/// </summary>
public class SteamManager : MonoBehaviour
{
	private static bool s_Initialized;

	public static bool Initialized
	{
		get { return s_Initialized; }
	}

	private void Awake()
	{
		s_Initialized = SteamAPI.Init();
	}

	private void Update()
	{
		if (s_Initialized)
		{
			SteamAPI.RunCallbacks();
		}
	}

	private void OnDestroy()
	{
		if (s_Initialized)
		{
			SteamAPI.Shutdown();
			s_Initialized = false;
		}
	}
}
