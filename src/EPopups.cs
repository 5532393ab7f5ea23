/// <summary>
/// Indexes into PopupManager's popup array; NONE shows no popup.
/// </summary>
public enum EPopups
{
	NONE,
	DELIRIUM_DIE
}
