using UnityEngine;

/// <summary>
/// A card in play on a player's board (a construct or champion), with the card under it.
/// </summary>
public class AscensionCardInPlay : MonoBehaviour
{
	[SerializeField]
	private int m_InstanceID;
	[SerializeField]
	private int m_AbilityInstanceID;
	[SerializeField]
	private int m_OwnerInstanceID;
	[SerializeField]
	private AscensionAnimationLocator m_CardLocator;
	[SerializeField]
	private CardObject m_SourceCard;

	private AscensionCard m_UnderCard;

	public int GetInstanceIDInPlay() { return m_InstanceID; }

	public int GetAbilityInstanceID() { return m_AbilityInstanceID; }

	public int GetOwnerInstanceID() { return m_OwnerInstanceID; }

	public AscensionAnimationLocator GetCardLocator() { return m_CardLocator; }

	public CardObject GetSourceCard() { return m_SourceCard; }

	public void SetUnderCard(AscensionCard card) { m_UnderCard = card; }
}
