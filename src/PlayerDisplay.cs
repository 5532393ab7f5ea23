using UnityEngine;

/// <summary>
/// A player's panel; its resource places are where that player's tokens fly to and from.
/// </summary>
public class PlayerDisplay : MonoBehaviour
{
	[SerializeField]
	private int m_PlayerInstanceID;
	// Indexed by resource type (AscensionResource.ResourceType).
	[SerializeField]
	private GameObject[] m_ResourceLocations;

	public int GetPlayerInstanceID() { return m_PlayerInstanceID; }

	public GameObject GetResourceLocation(uint resourceType)
	{
		if (m_ResourceLocations != null && resourceType < m_ResourceLocations.Length)
		{
			return m_ResourceLocations[resourceType];
		}
		return null;
	}
}
