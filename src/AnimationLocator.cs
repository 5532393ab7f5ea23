using UnityEngine;

/// <summary>
/// A place in the scene that objects animate to, registered with the animation manager under its
/// location and instance id (location 0 registers nothing).
/// </summary>
public class AnimationLocator : MonoBehaviour
{
	[SerializeField]
	private int m_LocatorIndex;
	[SerializeField]
	private int m_LocatorInstanceID;
	[SerializeField]
	private float m_AnimationHeight;

	private void Start()
	{
		AnimationManager animationManager = FindObjectOfType<AnimationManager>();
		if (animationManager != null && m_LocatorIndex != AnimationManager.k_animLocationNone)
		{
			animationManager.SetAnimationLocator(m_LocatorIndex, m_LocatorInstanceID, this);
		}
	}

	public float GetAnimationHeight()
	{
		return m_AnimationHeight;
	}
}
