using UnityEngine;

/// <summary>
/// A popup of the game screen, shown and dismissed by its PopupManager.
/// </summary>
public class PopupBase : MonoBehaviour
{
	protected PopupManager m_PopupManager;

	public void SetPopupManager(PopupManager popupManager)
	{
		m_PopupManager = popupManager;
	}

	public virtual void DismissPopup()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// While true, the game does not process the rules library's events.
	/// </summary>
	public virtual bool BlockGameUpdate()
	{
		return true;
	}
}
