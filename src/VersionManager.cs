using UnityEngine;

/// <summary>
/// The game's version, as analytics reports it.
/// </summary>
public class VersionManager : MonoBehaviour
{
	public static VersionManager instance;

	private void Awake()
	{
		instance = this;
	}

	public string GetVersionTextString()
	{
		return Application.version;
	}
}
