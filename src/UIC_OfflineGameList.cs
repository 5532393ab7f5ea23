using System.IO;
using UnityEngine;

/// <summary>
/// The player's offline games, saved as game&lt;n&gt;.sav in the persistent-data folder.
/// </summary>
public class UIC_OfflineGameList : MonoBehaviour
{
	public static string GetShortFileName(int gameNumber)
	{
		return "game" + gameNumber + ".sav";
	}

	public static string GetFullFileName(int gameNumber)
	{
		return Path.Combine(Application.persistentDataPath, GetShortFileName(gameNumber));
	}
}
