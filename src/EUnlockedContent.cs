/// <summary>
/// What the store reports for a content id: not available, locked or unlocked.
/// </summary>
public enum EUnlockedContent
{
	NOT_AVAILABLE,
	LOCKED,
	UNLOCKED
}
