/// <summary>
/// A draggable card, the kind the magnify manager shows.
/// </summary>
public class CardObject : DragObject
{
}
