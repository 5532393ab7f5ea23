using TMPro;
using UnityEngine;

/// <summary>
/// The details of an online game: its round, and whether it is being joined or launched.
/// </summary>
public class UI_OnlineJoinViewGame : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI m_RoundText;
	[SerializeField]
	private TextMeshProUGUI m_ActionText;

	public void SetGameData(ShortSaveStruct gameData, bool bJoin = false, bool bLaunch = false)
	{
		m_RoundText.text = "Round " + gameData.roundNumber;
		m_ActionText.text = bJoin ? "Join Game" : (bLaunch ? "Launch Game" : "View Game");
	}
}
