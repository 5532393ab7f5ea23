using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A card of the game; its name, type and factions come from the rules library by its instance id.
/// </summary>
public class AscensionCard : CardObject
{
	public enum Type
	{
		Hero = 1,
		Construct = 2,
		Worldshaper = 3,
		Monster = 4
	}

	[System.Flags]
	public enum Faction
	{
		Enlightened = 1,
		Lifebound = 2,
		Mechana = 4,
		Void = 8
	}

	[SerializeField]
	private Image m_GlowImage;

	private int m_InstanceID;
	private bool m_bDoNotPutInVoid;

	private void Awake()
	{
		AddOnBeginAnimationCallback(BeginAnimationCallback);
	}

	public int GetCardInstanceID() { return m_InstanceID; }

	public void SetCardInstanceID(int instanceID) { m_InstanceID = instanceID; }

	public int GetCardType() { return AscensionLib.GetCardType(m_InstanceID); }

	public string GetCardName() { return AscensionLib.GetCardName(m_InstanceID); }

	public ushort GetCardFactionFlags() { return AscensionLib.GetCardFactionFlags(m_InstanceID); }

	public void SetDoNotPutInVoid(bool bDoNotPutInVoid) { m_bDoNotPutInVoid = bDoNotPutInVoid; }

	/// <summary>
	/// Shows the whole card; a negative scale keeps the scale it has.
	/// </summary>
	public void ShowFullCard(float scale)
	{
		if (scale >= 0.0f)
		{
			SetCurrentScale(scale);
			SetTargetScale(scale);
		}
	}

	public void DisplayCardBack(bool bBack, bool bImmediate)
	{
		SetInternalRotationTarget(bBack ? Quaternion.Euler(0.0f, 180.0f, 0.0f) : Quaternion.identity, bImmediate);
	}

	public void SetGlowOverride(bool bOn, Color color)
	{
		if (m_GlowImage != null)
		{
			m_GlowImage.gameObject.SetActive(bOn);
			m_GlowImage.color = color;
		}
	}

	// A card takes on how its destination shows cards: its size and face or back.
	private void BeginAnimationCallback(AnimateObject animateObject, AnimationLocator sourceLocator, AnimationLocator destinationLocator)
	{
		AscensionAnimationLocator location = destinationLocator as AscensionAnimationLocator;
		if (location != null)
		{
			if (location.GetCardDisplayScale() > 0.0f)
			{
				SetTargetScale(location.GetCardDisplayScale());
			}
			DisplayCardBack(location.GetShowCardBack(), false);
		}
	}
}
