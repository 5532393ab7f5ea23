using UnityEngine;

/// <summary>
/// A platform's store: which packages and content are owned, and buying one.
/// </summary>
public abstract class InAppPurchaseInterface : MonoBehaviour
{
	public abstract bool UpdateOwnership();

	public abstract EUnlockedContent IsUnlockedContent(string contentID);

	public abstract bool IsUnlockedPackage(string iap_package_id);

	public abstract string GetPackageLocalizedName(string iap_package_id);

	public abstract string GetPackageLocalizedDescription(string iap_package_id);

	public abstract string[] GetPackageContentList(string iap_package_id);

	public abstract void PurchaseItem(string iap_package_id);
}
