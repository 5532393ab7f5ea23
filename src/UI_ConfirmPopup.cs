using System;
using TMPro;
using UnityEngine;

/// <summary>
/// A question with a confirm button and, for Double, a cancel button. Either button closes the
/// popup, then answers the caller.
/// </summary>
public class UI_ConfirmPopup : MonoBehaviour
{
	public enum ButtonFormat
	{
		Single,
		Double
	}

	[SerializeField]
	private TextMeshProUGUI m_Text;
	[SerializeField]
	private GameObject m_CancelButton;

	private Action<bool> m_Callback;

	public void Setup(Action<bool> callback, string text, ButtonFormat buttonFormat)
	{
		m_Callback = callback;
		m_Text.text = text;
		m_CancelButton.SetActive(buttonFormat == ButtonFormat.Double);
	}

	public void OnConfirmButtonPress()
	{
		ScreenManager.instance.PopScene();
		m_Callback(true);
	}

	public void OnCancelButtonPress()
	{
		ScreenManager.instance.PopScene();
		m_Callback(false);
	}
}
