using UnityEngine;

/// <summary>
/// The game's side of the platform store, beside it on the "IAP Manager" object: it keeps
/// ownership current and answers with card-set and promo-pack bit flags.
/// </summary>
public class InAppPurchaseWrapper : MonoBehaviour
{
	// Bit i of setFlags is the i-th expansion, bit i of promoFlags is promo pack i + 1.
	public static readonly string[] k_CardSetPackageIDs = new string[]
	{
		"ascension.rotf", "ascension.sos", "ascension.ihe", "ascension.rov", "ascension.du", "ascension.ru",
		"ascension.doc", "ascension.ds", "ascension.wos", "ascension.gote", "ascension.vota", "ascension.deli"
	};
	public static readonly string[] k_PromoPackIDs = new string[]
	{
		"ascension.promo1", "ascension.promo2", "ascension.promo3", "ascension.promo4", "ascension.promo5", "ascension.promo6"
	};

	private InAppPurchaseInterface m_Platform;

	private void Awake()
	{
		m_Platform = GetComponent<InAppPurchaseInterface>();
	}

	private void Update()
	{
		if (m_Platform != null && m_Platform.UpdateOwnership())
		{
			Debug.Log("IAP: ownership checked, card sets 0x" + GetAvailableCardSetFlags().ToString("X") + ", promo packs 0x" + GetAvailablePromoPackFlags().ToString("X"));
		}
	}

	public uint GetAvailableCardSetFlags()
	{
		return GetOwnedFlags(k_CardSetPackageIDs);
	}

	public uint GetAvailablePromoPackFlags()
	{
		return GetOwnedFlags(k_PromoPackIDs);
	}

	private uint GetOwnedFlags(string[] packageIDs)
	{
		uint flags = 0;
		for (int i = 0; i < packageIDs.Length; ++i)
		{
			if (m_Platform != null && m_Platform.IsUnlockedPackage(packageIDs[i]))
			{
				flags |= 1u << i;
			}
		}
		return flags;
	}
}
