/// <summary>
/// Events of the game server, handed on by Network to the listening screens.
/// </summary>
public class NetworkEvent
{
	public enum EventType
	{
		Event_ConnectedToServer,
		Event_UpdatedPlayerProfile
	}
}
