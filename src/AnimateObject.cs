/*
 * Eases an animated object's own scale, a stored height and the local rotation of an internal
 * child toward their targets in Update, at per-object rates. The XY, Z and rotation rates are only
 * read here through getters; the AnimationManager uses them when it moves the transform itself.
 * The manager also sets the current AnimationEntry and calls OnBeginAnimation, OnReachDestination
 * and OnEndAnimation, which run the callback lists registered on this object. A placeholder object
 * is made on request and destroyed with this object by DestroyAnimation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An object the animation manager moves. It eases its own scale, height and internal rotation
/// (the child that turns a card face up or down) toward their targets each frame.
/// </summary>
public class AnimateObject : MonoBehaviour
{
	/// <summary>
	/// Child whose local rotation is eased; when null, internal rotation is never touched.
	/// </summary>
	[SerializeField]
	private Transform m_InternalRotation;

	/// <summary>
	/// These defaults equal the values SetAnimationRatesReturnDragObject restores; XY and Z are
	/// units per second, rotation degrees per second.
	/// </summary>
	private float m_MovementRateXY = 512.0f;
	private float m_MovementRateZ = 384.0f;
	private float m_RotationRate = 180.0f;
	/// <summary>
	/// Scale units per second: at 0.4, shrinking from 1.0 to 0.6 takes one second, or 50 frames of
	/// 0.02 seconds.
	/// </summary>
	private float m_ScaleRate = 0.4f;
	private float m_InternalRotationRate = 324.0f;
	private float m_CurrentScale = 1.0f;
	private float m_TargetScale = 1.0f;
	private float m_CurrentHeight;
	private float m_TargetHeight;
	private Quaternion m_InternalRotationTarget = Quaternion.identity;
	/// <summary>
	/// A counter, not a flag, so nested Increment and Decrement calls pair up; rotation resumes
	/// only when it is back at zero.
	/// </summary>
	private int m_DontUpdateInternalRotation;
	private bool m_bDestroyAfterAnimation;
	private GameObject m_Placeholder;
	private AnimationManager m_AnimationManager;
	private AnimationEntry m_CurrentEntry;
	private AnimationEntry m_LastEntry;

	private List<Action<AnimateObject, AnimationLocator, AnimationLocator>> m_OnBeginAnimation = new List<Action<AnimateObject, AnimationLocator, AnimationLocator>>();
	private List<Action<AnimateObject, AnimationLocator, AnimationLocator>> m_OnEndAnimation = new List<Action<AnimateObject, AnimationLocator, AnimationLocator>>();
	private List<Action<AnimateObject, AnimationLocator, AnimationLocator>> m_OnReachDestination = new List<Action<AnimateObject, AnimationLocator, AnimationLocator>>();

	private void Update()
	{
		// Skipped once equal, so localScale is not rewritten every frame.
		if (m_CurrentScale != m_TargetScale)
		{
			// MoveTowards never overshoots: at 0.02 seconds a frame the step is 0.008, and the
			// last step lands exactly on the target.
			m_CurrentScale = Mathf.MoveTowards(m_CurrentScale, m_TargetScale, m_ScaleRate * Time.deltaTime);
			ApplyScale();
		}
		// Height eases at the Z rate and is read back only through GetAnimateCurrentHeight.
		m_CurrentHeight = Mathf.MoveTowards(m_CurrentHeight, m_TargetHeight, m_MovementRateZ * Time.deltaTime);
		if (m_InternalRotation != null && m_DontUpdateInternalRotation == 0)
		{
			// At 324 degrees per second and 0.02 seconds a frame the child turns 6.48 degrees per
			// frame, so a 180 degree flip takes about 28 frames.
			m_InternalRotation.localRotation = Quaternion.RotateTowards(m_InternalRotation.localRotation, m_InternalRotationTarget, m_InternalRotationRate * Time.deltaTime);
		}
	}

	public void SetAnimateMovementRateXY(float rate) { m_MovementRateXY = rate; }

	public void SetAnimateMovementRateZ(float rate) { m_MovementRateZ = rate; }

	public void SetAnimateRotationRate(float rate) { m_RotationRate = rate; }

	public void SetAnimateScaleRate(float rate) { m_ScaleRate = rate; }

	public void SetAnimateInternalRotationRate(float rate) { m_InternalRotationRate = rate; }

	public float GetAnimateMovementRateXY() { return m_MovementRateXY; }

	public float GetAnimateMovementRateZ() { return m_MovementRateZ; }

	public float GetAnimateRotationRate() { return m_RotationRate; }

	public float GetCurrentScale() { return m_CurrentScale; }

	public float GetTargetScale() { return m_TargetScale; }

	public void SetCurrentScale(float scale)
	{
		m_CurrentScale = scale;
		// Applies at once, unlike SetTargetScale, which leaves Update to ease toward the value.
		ApplyScale();
	}

	public void SetTargetScale(float scale) { m_TargetScale = scale; }

	public float GetAnimateCurrentHeight() { return m_CurrentHeight; }

	public void SetAnimateCurrentHeight(float height) { m_CurrentHeight = height; }

	public void SetAnimateTargetHeight(float height) { m_TargetHeight = height; }

	private void ApplyScale()
	{
		// Only x and y scale change; z keeps whatever the transform had.
		transform.localScale = new Vector3(m_CurrentScale, m_CurrentScale, transform.localScale.z);
	}

	protected void SetInternalRotationTarget(Quaternion target, bool bImmediate)
	{
		m_InternalRotationTarget = target;
		// An immediate change snaps the child and also stores the target, so Update holds it there
		// instead of turning it back.
		if (bImmediate && m_InternalRotation != null)
		{
			m_InternalRotation.localRotation = target;
		}
	}

	public void IncrementDontUpdateInternalRotation() { m_DontUpdateInternalRotation++; }

	public void DecrementDontUpdateInternalRotation() { m_DontUpdateInternalRotation--; }

	public void SetDestroyAfterAnimation() { m_bDestroyAfterAnimation = true; }

	public bool GetDestroyAfterAnimation() { return m_bDestroyAfterAnimation; }

	public void DestroyAnimation()
	{
		// The placeholder is destroyed with the object, since nothing else here destroys it.
		if (m_Placeholder != null)
		{
			Destroy(m_Placeholder);
		}
		Destroy(gameObject);
	}

	public bool IsAnimating() { return m_CurrentEntry != null; }

	public void SetAnimationManager(AnimationManager animationManager) { m_AnimationManager = animationManager; }

	public AnimationManager GetAnimationManager() { return m_AnimationManager; }

	public AnimationEntry GetAnimationEntry() { return m_CurrentEntry; }

	// The last move started, kept after it ends, so a dragged object can be sent back.
	public AnimationEntry GetLastAnimationEntry() { return m_LastEntry; }

	public void SetAnimationEntry(AnimationEntry entry)
	{
		m_CurrentEntry = entry;
		// Clearing with null ends the current move but leaves m_LastEntry, which
		// GetLastAnimationEntry still returns.
		if (entry != null)
		{
			m_LastEntry = entry;
		}
	}

	public GameObject GetPlaceholder(bool bCreate)
	{
		if (m_Placeholder == null && bCreate)
		{
			// Made at the scene root and named after this object, only when the caller asks for
			// creation.
			m_Placeholder = new GameObject(name + " Placeholder");
		}
		return m_Placeholder;
	}

	public void ResetPlaceholderLayout(float x, float y)
	{
		if (m_Placeholder != null)
		{
			// Resets the placeholder relative to its parent and sets only its x and y scale, with
			// z fixed at 1.
			m_Placeholder.transform.localPosition = Vector3.zero;
			m_Placeholder.transform.localRotation = Quaternion.identity;
			m_Placeholder.transform.localScale = new Vector3(x, y, 1.0f);
		}
	}

	public void AddOnBeginAnimationCallback(Action<AnimateObject, AnimationLocator, AnimationLocator> callback) { m_OnBeginAnimation.Add(callback); }

	public void AddOnEndAnimationCallback(Action<AnimateObject, AnimationLocator, AnimationLocator> callback) { m_OnEndAnimation.Add(callback); }

	public void RemoveOnEndAnimationCallback(Action<AnimateObject, AnimationLocator, AnimationLocator> callback) { m_OnEndAnimation.Remove(callback); }

	public void AddOnReachDestinationCallback(Action<AnimateObject, AnimationLocator, AnimationLocator> callback) { m_OnReachDestination.Add(callback); }

	public void OnBeginAnimation(AnimationLocator source, AnimationLocator destination) { Run(m_OnBeginAnimation, source, destination); }

	public void OnEndAnimation(AnimationLocator source, AnimationLocator destination) { Run(m_OnEndAnimation, source, destination); }

	public void OnReachDestination(AnimationLocator source, AnimationLocator destination) { Run(m_OnReachDestination, source, destination); }

	// A copy is run, so a callback may remove itself.
	private void Run(List<Action<AnimateObject, AnimationLocator, AnimationLocator>> callbacks, AnimationLocator source, AnimationLocator destination)
	{
		foreach (Action<AnimateObject, AnimationLocator, AnimationLocator> callback in callbacks.ToArray())
		{
			callback(this, source, destination);
		}
	}
}
