/*
 * A token that animates like any AnimateObject and carries a resource type and value, with an
 * optional label showing a count.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// A resource token that flies between player displays and the token pool.
/// </summary>
public class AscensionResource : AnimateObject
{
	public enum ResourceType
	{
		Rune = 2,
		RuneMechana = 3,
		Power = 4,
		Honor = 5,
		Energy = 6,
		Insight = 7,
		TempleLife = 8,
		TempleDeath = 9
	}

	[SerializeField]
	private TextMeshProUGUI m_CountText;

	private ResourceType m_ResourceType;
	private int m_ResourceValue;

	public void SetDisplayCount(int count)
	{
		if (m_CountText != null)
		{
			m_CountText.text = count.ToString();
		}
	}

	/// <summary>
	/// The cast does not check the number, so a value outside 2 to 9 is stored as an unnamed
	/// ResourceType.
	/// </summary>
	public void SetResourceValue(int resourceType, int value)
	{
		m_ResourceType = (ResourceType)resourceType;
		m_ResourceValue = value;
	}

	public ResourceType GetResourceType() { return m_ResourceType; }

	public int GetResourceValue() { return m_ResourceValue; }
}
