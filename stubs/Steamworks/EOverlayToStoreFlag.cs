// Stand-in for the Steam client library's EOverlayToStoreFlag.
namespace Steamworks
{
	public enum EOverlayToStoreFlag
	{
		k_EOverlayToStoreFlag_None = 0
	}
}
