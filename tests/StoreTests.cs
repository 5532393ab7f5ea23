/*
 * Checks the Steam store component and its wrapper. One test marks a DLC app as owned before the
 * scenes start and expects matching packages, content and card-set flags. Another test expects
 * UpdateOwnership to report true once, after Start, and only while a SteamManager exists. A third
 * expects purchases to open store pages only for packages with a store app.
 */
using Steamworks;
using UnityEngine;
using Xunit;

public class StoreTests : EngineTest
{
	[Fact]
	public void OwnedDlcUnlocksItsPackageContentAndFlag()
	{
		// Ownership must be marked before the scenes build, so it is in place when the store reads
		// it.
		SteamApps.MarkOwned(new AppId_t(987500));
		Scenes.BuildAll("key");
		Frames(1);

		GameObject iap = GameObject.FindGameObjectWithTag("IAP Manager");
		InAppPurchase_Steam steam = iap.GetComponent<InAppPurchase_Steam>();
		Assert.True(steam.IsUnlockedPackage("ascension.deli"));
		Assert.False(steam.IsUnlockedPackage("ascension.gote"));
		Assert.Equal(EUnlockedContent.UNLOCKED, steam.IsUnlockedContent("avatars.deli"));
		Assert.Equal(EUnlockedContent.LOCKED, steam.IsUnlockedContent("avatars.gote"));
		// An id no package lists is NOT_AVAILABLE, not LOCKED.
		Assert.Equal(EUnlockedContent.NOT_AVAILABLE, steam.IsUnlockedContent("avatars.unknown"));
		InAppPurchaseWrapper wrapper = iap.GetComponent<InAppPurchaseWrapper>();
		// Bit 11 (2048) is the only card set the owned package opens; no promo packs are opened.
		Assert.Equal(1u << 11, wrapper.GetAvailableCardSetFlags());
		Assert.Equal(0u, wrapper.GetAvailablePromoPackFlags());
	}

	[Fact]
	public void OwnershipUpdatesOnceAfterStartAndOnlyWithSteam()
	{
		InAppPurchase_Steam withoutSteam = new GameObject("IAP").AddComponent<InAppPurchase_Steam>();
		Frames(1);
		Assert.False(withoutSteam.UpdateOwnership());

		new GameObject("Steam").AddComponent<SteamManager>();
		InAppPurchase_Steam steam = new GameObject("IAP 2").AddComponent<InAppPurchase_Steam>();
		// Before the first frame Start has not run, so it reports false even with Steam present.
		Assert.False(steam.UpdateOwnership());
		Frames(1);
		Assert.True(steam.UpdateOwnership());
		Assert.False(steam.UpdateOwnership());
		// The earlier instance reports true once a SteamManager exists.
		Assert.True(withoutSteam.UpdateOwnership());
	}

	[Fact]
	public void PurchaseOpensOnlyAPackageWithAStoreApp()
	{
		InAppPurchase_Steam steam = new GameObject("IAP").AddComponent<InAppPurchase_Steam>();
		steam.PurchaseItem("ascension.vota");
		steam.PurchaseItem("ascension.rotf");
		steam.PurchaseItem("ascension.unknown");
		// Of the three purchases, only one opens a page; the unknown id opens nothing.
		Assert.Equal(new[] { new AppId_t(942590) }, SteamFriends.s_StorePagesOpened);

		Assert.Equal(string.Empty, steam.GetPackageLocalizedName("ascension.unknown"));
		Assert.Equal(string.Empty, steam.GetPackageLocalizedDescription("ascension.unknown"));
		Assert.Null(steam.GetPackageContentList("ascension.unknown"));
		// A package's content list includes its own id along with its avatars.
		Assert.Equal(new[] { "ascension.vota", "avatars.vota" }, steam.GetPackageContentList("ascension.vota"));
	}
}
