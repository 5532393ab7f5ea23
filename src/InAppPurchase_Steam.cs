/*
 * Implements the Steam version of the in-app purchase interface over a static table of package
 * definitions, each holding an id, display name, Steam app id, description and content list.
 * Ownership is refreshed once per arming: Start sets a flag, and the next UpdateOwnership call
 * made while Steam is initialized asks every definition to refresh and then clears the flag.
 * Lookups by package id scan the table in order and use the first exact string match. Purchases
 * only open the Steam overlay store page for that entry's app id, so the result is not reported
 * here.
 */
using System;
using Steamworks;
using UnityEngine;

public class InAppPurchase_Steam : InAppPurchaseInterface
{
	/// <summary>
	/// Starts false, so UpdateOwnership does nothing until Start has run; it is cleared only after
	/// a completed refresh.
	/// </summary>
	private bool m_bUpdateOwnership = false;

	public InAppPurchase_Steam()
	{
	}

	/// <summary>
	/// Arms the one-time ownership refresh done by the next successful UpdateOwnership call.
	/// </summary>
	void Start()
	{
		this.m_bUpdateOwnership = true;
	}

	/// <summary>
	/// Static, so all instances share one table. Order matters to IsUnlockedContent, where the
	/// earliest definition giving an answer wins. Entries with AppId_t.Invalid can never be opened
	/// in the store by PurchaseItem. Most content lists pair the package id with an "avatars." id,
	/// while promo entries list only the package id.
	/// </summary>
	private static SteamInAppPurchaseDefinition[] m_InAppPurchaseDefinitions = new SteamInAppPurchaseDefinition[]
	{
		new SteamInAppPurchaseDefinition("ascension.rotf", "Return of the Fallen", AppId_t.Invalid,
			"Return of the Fallen introduces the Fate mechanic and includes 65 center deck cards.",
			new [] {"ascension.rotf", "avatars.rotf"}),
		new SteamInAppPurchaseDefinition("ascension.sos", "Return of the Fallen", AppId_t.Invalid,
			"Storm of Souls features new cards and game play and introduces the Event mechanic.",
			new [] {"ascension.sos", "avatars.sos"}),
		new SteamInAppPurchaseDefinition("ascension.ihe", "Return of the Fallen", AppId_t.Invalid,
			"Immortal Heroes features new trophy monsters and events and introduces Soul Gems.",
			new [] {"ascension.ihe", "avatars.ihe"}),
		new SteamInAppPurchaseDefinition("ascension.rov", "Return of the Fallen", AppId_t.Invalid,
			"Rise of Vigil features new cards, and introduces Energy Shards.",
			new [] {"ascension.rov", "avatars.rov"}),
		new SteamInAppPurchaseDefinition("ascension.du", "Return of the Fallen", AppId_t.Invalid,
			"Darkness Unleashed features new cards, and introduces Dark Energy Shards.",
			new [] {"ascension.du", "avatars.du"}),
		new SteamInAppPurchaseDefinition("ascension.ru", "Return of the Fallen", AppId_t.Invalid,
			"Realms Unraveled introduces Multi-Faction Heroes and Multi-Unite.",
			new [] {"ascension.ru", "avatars.ru"}),
		new SteamInAppPurchaseDefinition("ascension.doc", "Return of the Fallen", AppId_t.Invalid,
			"Dawn of Champions introduces the new Rally mechanic.",
			new [] {"ascension.doc", "avatars.doc"}),
		new SteamInAppPurchaseDefinition("ascension.ds", "Return of the Fallen", AppId_t.Invalid,
			"Dreamscape introduces the new Dreamscape mechanic. Each player will draft a private set of Dream cards that can be acquired during that game.",
			new [] {"ascension.ds", "avatars.ds"}),
		new SteamInAppPurchaseDefinition("ascension.wos", "Return of the Fallen", AppId_t.Invalid,
			"New dual-cost Heroes and Constructs require players to use both resources to acquire them, but have incredible power!",
			new [] {"ascension.wos", "avatars.wos"}),
		new SteamInAppPurchaseDefinition("ascension.gote", "Gift of the Elements", new AppId_t(858930),
			"The Gift of the Elements expansion.",
			new [] {"ascension.gote", "avatars.gote"}),
		new SteamInAppPurchaseDefinition("ascension.vota", "Valley of the Ancients", new AppId_t(942590),
			"The Valley of the Ancients expansion.",
			new [] {"ascension.vota", "avatars.vota"}),
		new SteamInAppPurchaseDefinition("ascension.deli", "Delirium", new AppId_t(987500),
			"The Delirium expansion.",
			new [] {"ascension.deli", "avatars.deli"}),
		new SteamInAppPurchaseDefinition("ascension.promo1", "Return of the Fallen", AppId_t.Invalid,
			"Promo Pack 1 includes a Hero for each faction and 2 new monsters!",
			new [] {"ascension.promo1"}),
		new SteamInAppPurchaseDefinition("ascension.promo2", "Return of the Fallen", AppId_t.Invalid,
			"Promo Pack 2 includes new Heroes, a Construct and Monster!",
			new [] {"ascension.promo2"}),
		new SteamInAppPurchaseDefinition("ascension.promo3", "Return of the Fallen", AppId_t.Invalid,
			"Promo Pack 3 includes new Constructs, a Hero and a Monster!",
			new [] {"ascension.promo3"}),
		new SteamInAppPurchaseDefinition("ascension.promo4", "Return of the Fallen", AppId_t.Invalid,
			"Promo Pack 4 is a digital exclusive that includes new Heroes, a Construct, and a Monster!",
			new [] {"ascension.promo4"}),
		new SteamInAppPurchaseDefinition("ascension.promo5", "Return of the Fallen", AppId_t.Invalid,
			"Promo Pack 5 adds Portal cards to the Center Deck. Portals can be any Hero or Construct at a slightly discounted price. Also includes several faction cards that interact with the Portals in the Center Row.",
			new [] {"ascension.promo5"}),
        new SteamInAppPurchaseDefinition("ascension.promo6", "Promo Pack 6", new AppId_t(899140),
            "Promo Pack 6 adds 10 new cards to the Center Deck.", new[] {"ascension.promo6"}),
	};

	/// <summary>
	/// Returns true only on the call that actually refreshed the definitions, and false otherwise.
	/// </summary>
	public override bool UpdateOwnership()
	{
		// The flag is left set here, so a later call made after Steam initializes still performs
		// the refresh.
		if (!SteamManager.Initialized)
			return false;

		if (m_InAppPurchaseDefinitions == null)
			return false;

		if (this.m_bUpdateOwnership)
		{
			// check definitions
			for (int i = 0; i < m_InAppPurchaseDefinitions.Length; ++i)
			{
				m_InAppPurchaseDefinitions[i].UpdateOwnership();
			}

			// Cleared only after every definition has been refreshed, so further calls return
			// false until Start arms it again.
			this.m_bUpdateOwnership = false;

			return true;
		}

		return false;
	}

	// checks for DLC
	public override EUnlockedContent IsUnlockedContent(string contentID)
	{
		// Asks each definition in table order and returns the first answer that is not
		// NOT_AVAILABLE. For example, if two definitions both answered for the same content id,
		// the earlier entry would decide.
		if (m_InAppPurchaseDefinitions != null)
		{
			// check definitions
			for (int i = 0; i < m_InAppPurchaseDefinitions.Length; ++i)
			{
				EUnlockedContent ecc = m_InAppPurchaseDefinitions[i].IsUnlockedContent(contentID);

				if (ecc != EUnlockedContent.NOT_AVAILABLE)
				{
					return ecc;
				}
			}
		}

		// If we did not find match, return that it's not available.
		return EUnlockedContent.NOT_AVAILABLE;
	}

	/// <summary>
	/// Matches ids with exact, case-sensitive string equality. An unknown id returns false, the
	/// same as an unowned package.
	/// </summary>
	public override bool IsUnlockedPackage(string iap_package_id)
	{
		if (m_InAppPurchaseDefinitions != null)
		{
			// check definitions
			for (int i = 0; i < m_InAppPurchaseDefinitions.Length; ++i)
			{
				if (m_InAppPurchaseDefinitions[i].GetPackageID() == iap_package_id)
				{
					return m_InAppPurchaseDefinitions[i].GetPackageOwned();
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Returns String.Empty for an unknown id. Because several entries share the same display name,
	/// the name alone cannot identify a package.
	/// </summary>
	public override string GetPackageLocalizedName(string iap_package_id)
	{
		if (m_InAppPurchaseDefinitions != null)
		{
			// check definitions
			for (int i = 0; i < m_InAppPurchaseDefinitions.Length; ++i)
			{
				if (m_InAppPurchaseDefinitions[i].GetPackageID() == iap_package_id)
				{
					return m_InAppPurchaseDefinitions[i].GetPackageDisplayName();
				}
			}
		}

		return String.Empty;
	}

	/// <summary>
	/// Returns String.Empty when no definition has this id.
	/// </summary>
	public override string GetPackageLocalizedDescription(string iap_package_id)
	{
		if (m_InAppPurchaseDefinitions != null)
		{
			// check definitions
			for (int i = 0; i < m_InAppPurchaseDefinitions.Length; ++i)
			{
				if (m_InAppPurchaseDefinitions[i].GetPackageID() == iap_package_id)
				{
					return m_InAppPurchaseDefinitions[i].GetPackageDescription();
				}
			}
		}

		return String.Empty;
	}

	/// <summary>
	/// Returns null for an unknown id, unlike the name and description lookups, which return an
	/// empty string. Callers must null-check the result.
	/// </summary>
	public override string[] GetPackageContentList(string iap_package_id)
	{
		if (m_InAppPurchaseDefinitions != null)
		{
			// check definitions
			for (int i = 0; i < m_InAppPurchaseDefinitions.Length; ++i)
			{
				if (m_InAppPurchaseDefinitions[i].GetPackageID() == iap_package_id)
				{
					return m_InAppPurchaseDefinitions[i].GetPackageContentList();
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Does nothing if the overlay is disabled, the id is unknown, or the entry's app id is
	/// invalid. There is no return value or callback here, so ownership is only picked up by a
	/// later refresh.
	/// </summary>
	public override void PurchaseItem(string iap_package_id)
	{
		// if overlay is enabled and we have a valid item, then open the approriate store page
		if (SteamUtils.IsOverlayEnabled())
		{
			if (m_InAppPurchaseDefinitions != null)
			{
				// check definitions
				for (int i = 0; i < m_InAppPurchaseDefinitions.Length; ++i)
				{
					if (m_InAppPurchaseDefinitions[i].GetPackageID() == iap_package_id)
					{
						// open the store to the app
						AppId_t AppID = m_InAppPurchaseDefinitions[i].GetPackageAppID();
						// Skips entries without a store app, e.g. "ascension.rotf"
						// (AppId_t.Invalid), whereas "ascension.gote" opens its app id.
						if (AppID != AppId_t.Invalid)
						{
							SteamFriends.ActivateGameOverlayToStore(AppID, EOverlayToStoreFlag.k_EOverlayToStoreFlag_None);
						}
					}
				}
			}
		}
	}
}
