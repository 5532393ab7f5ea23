using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's avatar picture, one of its sprite list.
/// </summary>
public class Avatar_UI : MonoBehaviour
{
	[SerializeField]
	private Image m_Image;
	[SerializeField]
	private Sprite[] m_Avatars;

	public void SetAvatar(int avatar)
	{
		if (m_Image != null && m_Avatars != null && avatar >= 0 && avatar < m_Avatars.Length)
		{
			m_Image.sprite = m_Avatars[avatar];
		}
	}
}
