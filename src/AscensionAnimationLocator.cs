using UnityEngine;

/// <summary>
/// A card place: how cards show there (full or half height, their scale, face or back).
/// </summary>
public class AscensionAnimationLocator : AnimationLocator
{
	[SerializeField]
	private ECardDisplayState m_CardDisplayState;
	// -1 keeps the card's scale.
	[SerializeField]
	private float m_CardDisplayScale = -1.0f;
	[SerializeField]
	private bool m_bShowCardBack;

	public ECardDisplayState GetCardDisplayState()
	{
		return m_CardDisplayState;
	}

	public float GetCardDisplayScale()
	{
		return m_CardDisplayScale;
	}

	public bool GetShowCardBack()
	{
		return m_bShowCardBack;
	}
}
