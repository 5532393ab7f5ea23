/// <summary>
/// How a card shows at a place: whole, or half height.
/// </summary>
public enum ECardDisplayState
{
	DISPLAY_FULL,
	DISPLAY_HALF
}
