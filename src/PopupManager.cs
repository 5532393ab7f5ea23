using UnityEngine;

/// <summary>
/// Shows one popup at a time; the scene sets its popups indexed by EPopups.
/// </summary>
public class PopupManager : MonoBehaviour
{
	[SerializeField]
	private PopupBase[] m_Popups;

	private PopupBase m_CurrentPopup;

	private void Awake()
	{
		foreach (PopupBase popup in m_Popups)
		{
			if (popup != null)
			{
				popup.SetPopupManager(this);
			}
		}
	}

	public void SetPopup(EPopups popup)
	{
		if (m_CurrentPopup != null)
		{
			m_CurrentPopup.DismissPopup();
		}
		m_CurrentPopup = popup == EPopups.NONE ? null : m_Popups[(int)popup];
		if (m_CurrentPopup != null)
		{
			m_CurrentPopup.gameObject.SetActive(true);
		}
	}

	public PopupBase GetCurrentPopup()
	{
		return m_CurrentPopup;
	}

	public bool BlockGameUpdate()
	{
		return m_CurrentPopup != null && m_CurrentPopup.BlockGameUpdate();
	}
}
