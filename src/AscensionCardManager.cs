using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes and keeps the card objects of the game, one per card instance id.
/// </summary>
public class AscensionCardManager : MonoBehaviour
{
	[SerializeField]
	private GameObject m_CardPrefab;
	[SerializeField]
	private Transform m_CardLimbo;
	[SerializeField]
	private AnimationManager m_AnimationManager;

	private Dictionary<int, GameObject> m_Cards = new Dictionary<int, GameObject>();

	public GameObject GetCardFromInstanceID(int instanceID, bool bCreate)
	{
		GameObject card;
		if (m_Cards.TryGetValue(instanceID, out card) && card != null)
		{
			return card;
		}
		if (!bCreate)
		{
			return null;
		}
		card = CreateTemporaryCardFromInstanceID(instanceID);
		if (card != null)
		{
			card.GetComponent<AscensionCard>().SetAnimationManager(m_AnimationManager);
			m_Cards[instanceID] = card;
		}
		return card;
	}

	/// <summary>
	/// A hidden copy of the card that the manager does not list.
	/// </summary>
	public GameObject CreateTemporaryCardFromInstanceID(int instanceID)
	{
		if (m_CardPrefab == null)
		{
			return null;
		}
		GameObject card = Instantiate(m_CardPrefab);
		card.name = AscensionLib.GetCardName(instanceID);
		card.GetComponent<AscensionCard>().SetCardInstanceID(instanceID);
		PlaceCardInCardLimbo(card.GetComponent<AscensionCard>());
		return card;
	}

	public void PlaceCardInCardLimbo(AscensionCard card)
	{
		card.gameObject.SetActive(false);
		card.transform.SetParent(m_CardLimbo, false);
	}
}
