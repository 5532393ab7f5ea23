/// <summary>
/// The rules library's view of the game world.
/// </summary>
public class GameData
{
	public struct WorldData
	{
		public int current_turn_rune_count;
		public int current_turn_rune_mechana_count;
		public int current_turn_power;
		public int current_turn_energy;
		public int honor_token_pool;
	}
}
