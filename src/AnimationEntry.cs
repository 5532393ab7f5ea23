using UnityEngine;

/// <summary>
/// One move of an AnimateObject: where it comes from and goes, and how far along it is.
/// </summary>
public class AnimationEntry
{
	public int m_SourceLocatorIndex;
	public int m_SourceLocatorInstanceID;
	public int m_DestinationLocatorIndex;
	public int m_DestinationLocatorInstanceID;
	public uint m_Flags;
	public Vector3 m_Offset;
	public float m_Delay;
	public float m_EndPause;
	public bool m_bReparent;
	public bool m_bArrived;
	public Transform m_Target;
	public AnimationLocator m_SourceLocator;
	public AnimationLocator m_DestinationLocator;
}
