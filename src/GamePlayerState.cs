/// <summary>
/// The rules library's view of one player.
/// </summary>
public struct GamePlayerState
{
	public int honorTokenCount;
	public int insightCount;
}
