/// <summary>
/// An AnimateObject the player may drag (see SyneNo.DragManager).
/// </summary>
public class DragObject : AnimateObject
{
	private bool m_bIsDraggable = true;

	public void SetIsDraggable(bool bIsDraggable)
	{
		m_bIsDraggable = bIsDraggable;
	}

	public bool IsDraggable()
	{
		return m_bIsDraggable;
	}
}
