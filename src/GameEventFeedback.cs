/// <summary>
/// What a game event's handlers tell the event buffer back.
/// </summary>
public class GameEventFeedback
{
	public bool bBreakFromUpdateLoop;
}
