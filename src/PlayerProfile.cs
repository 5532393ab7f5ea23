/// <summary>
/// A player's online profile, as the server sends it.
/// </summary>
public struct PlayerProfile
{
	public struct UserGameStats
	{
		public int userRating;
	}

	public int userID;
	public string displayName;
	public UserGameStats userGameStats;
	public int userAvatar;
}
