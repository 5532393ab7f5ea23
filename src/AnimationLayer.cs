using UnityEngine;

/// <summary>
/// The layer above the board that flying objects are put under.
/// </summary>
public class AnimationLayer : MonoBehaviour
{
	public void AddAnimation(AnimateObject animateObject)
	{
		animateObject.transform.SetParent(transform, true);
	}
}
