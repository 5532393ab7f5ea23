/*
 * Describes one Steam package and the content ids it unlocks. Ownership is cached and set only by
 * UpdateOwnership, so until that runs, GetPackageOwned is false and listed content reads LOCKED.
 */
using System;
using Steamworks;

/// <summary>
/// A package sold on Steam: its own store app (AppId_t.Invalid when it comes with the game) and
/// the content it unlocks.
/// </summary>
public class SteamInAppPurchaseDefinition
{
	private string m_PackageID;
	private string m_DisplayName;
	private AppId_t m_AppID;
	private string m_Description;
	private string[] m_ContentList;
	private bool m_bOwned;

	public SteamInAppPurchaseDefinition(string packageID, string displayName, AppId_t appID, string description, string[] contentList)
	{
		m_PackageID = packageID;
		m_DisplayName = displayName;
		m_AppID = appID;
		m_Description = description;
		m_ContentList = contentList;
	}

	public string GetPackageID() { return m_PackageID; }

	public string GetPackageDisplayName() { return m_DisplayName; }

	public AppId_t GetPackageAppID() { return m_AppID; }

	public string GetPackageDescription() { return m_Description; }

	public string[] GetPackageContentList() { return m_ContentList; }

	public bool GetPackageOwned() { return m_bOwned; }

	public void UpdateOwnership()
	{
		// An invalid app id marks the base game, so being subscribed to the running app counts as
		// owning it. Any other id is checked as an installed DLC.
		m_bOwned = m_AppID == AppId_t.Invalid ? SteamApps.BIsSubscribed() : SteamApps.BIsDlcInstalled(m_AppID);
	}

	public EUnlockedContent IsUnlockedContent(string contentID)
	{
		// Membership is checked before ownership. With the list {"a","b"} and the package not
		// owned, "b" gives LOCKED and "c" gives NOT_AVAILABLE.
		if (m_ContentList == null || Array.IndexOf(m_ContentList, contentID) < 0)
		{
			return EUnlockedContent.NOT_AVAILABLE;
		}
		return m_bOwned ? EUnlockedContent.UNLOCKED : EUnlockedContent.LOCKED;
	}
}
