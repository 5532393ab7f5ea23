/*
 * Keeps a registry of AnimationLocator objects keyed by location and instance id, and drives
 * AnimateObjects between them. StartAnimation looks up the destination, and BeginAnimation builds
 * the entry, may snap the object to the source, activates it, adds it to the update list and fires
 * begin callbacks. Each Update counts down an entry's delay, moves the object at its own rates
 * until position and rotation match the target, fires OnReachDestination, then counts down the end
 * pause. EndAnimation may reparent, fires end callbacks, and then either destroys the object or
 * starts the first move queued for it by QueueAnimation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves AnimateObjects between locators, found by (location, instance id). Each object has at
/// most one current move and a queue of moves that start when it ends.
/// </summary>
public class AnimationManager : MonoBehaviour
{
	/// <summary>
	/// Location 0 means no locator; AnimationLocator.Start never registers it, so lookups with it
	/// return null unless SetAnimationLocator is called with it directly.
	/// </summary>
	public const int k_animLocationNone = 0;
	/// <summary>
	/// Flags combine as bits; this class tests only ForceToStart.
	/// </summary>
	public const uint k_AnimationFlagForceToStart = (uint)AnimateFlag.ForceToStart;

	public enum AnimateFlag : uint
	{
		ForceToStart = 0x1,
		Target = 0x10
	}

	public enum AnimateLocatorType : uint
	{
		BottomRowHeroes = 1,
		VisibleDeck = 2,
		BottomRowDiscard = 3,
		BottomRowThird = 4,
		BottomRowLast = 5,
		BottomRowMonsters = 6,
		CenterRowFirst = 7,
		CenterRowLast = 8,
		PlayedArea = 10,
		SpotlightDeck = 11,
		CenterRowDivine = 13,
		BottomRowRumor = 20
	}

	[SerializeField]
	private AnimationLayer m_DefaultAnimationLayer;

	/// <summary>
	/// A later registration under the same key replaces the earlier locator.
	/// </summary>
	private Dictionary<long, AnimationLocator> m_Locators = new Dictionary<long, AnimationLocator>();
	private List<AnimateObject> m_UpdateAnimateList = new List<AnimateObject>();
	private List<KeyValuePair<AnimateObject, AnimationEntry>> m_AnimationQueue = new List<KeyValuePair<AnimateObject, AnimationEntry>>();
	private List<Action<AnimateObject, uint, int, int, int, int>> m_OnBeginAnimation = new List<Action<AnimateObject, uint, int, int, int, int>>();
	private List<Action<AnimateObject, uint, int, int, int, int>> m_OnEndAnimation = new List<Action<AnimateObject, uint, int, int, int, int>>();

	private static long LocatorKey(int locatorIndex, int instanceID)
	{
		// Index in the high 32 bits, instance in the low: location 3, instance 5 gives (3 << 32) |
		// 5. The uint cast keeps a negative id from sign-extending into the index bits, so -1
		// fills only the low half.
		return ((long)locatorIndex << 32) | (uint)instanceID;
	}

	public void SetAnimationLocator(int locatorIndex, int instanceID, AnimationLocator locator)
	{
		m_Locators[LocatorKey(locatorIndex, instanceID)] = locator;
	}

	public AnimationLocator GetAnimationLocator(int locatorIndex, int instanceID)
	{
		AnimationLocator locator;
		// Unity makes destroyed objects compare equal to null, so a locator destroyed but still in
		// the dictionary reads as missing.
		if (m_Locators.TryGetValue(LocatorKey(locatorIndex, instanceID), out locator) && locator != null)
		{
			return locator;
		}
		return null;
	}

	public AnimationLayer GetDefaultAnimationLayer()
	{
		return m_DefaultAnimationLayer;
	}

	public bool StartAnimation(AnimateObject animateObject, int srcLocation, int srcInstance, int dstLocation, int dstInstance, uint flags, Vector3 offset, float delay, float endPause, bool bReparent)
	{
		AnimationLocator destination = GetAnimationLocator(dstLocation, dstInstance);
		// Without a destination nothing changes: no entry, no activation, no callbacks.
		if (destination == null)
		{
			return false;
		}
		BeginAnimation(animateObject, NewEntry(srcLocation, srcInstance, dstLocation, dstInstance, flags, offset, delay, endPause, bReparent), destination.transform);
		return true;
	}

	public bool StartAnimationToPlaceholder(AnimateObject animateObject, GameObject placeholder, int dstLocation, int dstInstance, float delay, float endPause, bool bReparent)
	{
		// The source is location 0 with flags 0, so no source locator is found and the object is
		// never snapped; it moves from where it is.
		BeginAnimation(animateObject, NewEntry(k_animLocationNone, 0, dstLocation, dstInstance, 0, Vector3.zero, delay, endPause, bReparent), placeholder.transform);
		return true;
	}

	private static AnimationEntry NewEntry(int srcLocation, int srcInstance, int dstLocation, int dstInstance, uint flags, Vector3 offset, float delay, float endPause, bool bReparent)
	{
		AnimationEntry entry = new AnimationEntry();
		entry.m_SourceLocatorIndex = srcLocation;
		entry.m_SourceLocatorInstanceID = srcInstance;
		entry.m_DestinationLocatorIndex = dstLocation;
		entry.m_DestinationLocatorInstanceID = dstInstance;
		entry.m_Flags = flags;
		entry.m_Offset = offset;
		entry.m_Delay = delay;
		entry.m_EndPause = endPause;
		entry.m_bReparent = bReparent;
		return entry;
	}

	private void BeginAnimation(AnimateObject animateObject, AnimationEntry entry, Transform target)
	{
		AnimationLocator source = GetAnimationLocator(entry.m_SourceLocatorIndex, entry.m_SourceLocatorInstanceID);
		// A hidden object has no place of its own, so it starts from the source like a forced one.
		bool bJumpToSource = (entry.m_Flags & k_AnimationFlagForceToStart) != 0 || !animateObject.gameObject.activeInHierarchy;
		// Activation comes after the test above, which needs the hidden state from before.
		animateObject.gameObject.SetActive(true);
		// With no source locator the object starts from its current place even when forced.
		if (bJumpToSource && source != null)
		{
			animateObject.transform.position = source.transform.position;
			animateObject.transform.rotation = source.transform.rotation;
		}
		entry.m_Target = target;
		entry.m_SourceLocator = source;
		AnimationLocator destination = target.GetComponent<AnimationLocator>();
		// A locator on the target itself wins; for a placeholder target the destination is looked
		// up by index instead.
		entry.m_DestinationLocator = destination != null ? destination : GetAnimationLocator(entry.m_DestinationLocatorIndex, entry.m_DestinationLocatorInstanceID);
		// A move already running is replaced here without its end callbacks.
		animateObject.SetAnimationEntry(entry);
		// Keeps an object from being updated twice a frame when a new move starts during an old
		// one.
		if (!m_UpdateAnimateList.Contains(animateObject))
		{
			m_UpdateAnimateList.Add(animateObject);
		}
		// Callbacks run over a copy, so one may remove itself.
		foreach (Action<AnimateObject, uint, int, int, int, int> callback in m_OnBeginAnimation.ToArray())
		{
			callback(animateObject, entry.m_Flags, entry.m_SourceLocatorIndex, entry.m_SourceLocatorInstanceID, entry.m_DestinationLocatorIndex, entry.m_DestinationLocatorInstanceID);
		}
		animateObject.OnBeginAnimation(source, entry.m_DestinationLocator);
	}

	public void QueueAnimation(AnimateObject animateObject, int srcLocation, int srcInstance, int dstLocation, int dstInstance, uint flags, Vector3 offset, float delay, float endPause)
	{
		// An idle object starts at once and a busy one waits in the queue; both ways reparent at
		// the end.
		if (!animateObject.IsAnimating())
		{
			StartAnimation(animateObject, srcLocation, srcInstance, dstLocation, dstInstance, flags, offset, delay, endPause, true);
			return;
		}
		m_AnimationQueue.Add(new KeyValuePair<AnimateObject, AnimationEntry>(animateObject, NewEntry(srcLocation, srcInstance, dstLocation, dstInstance, flags, offset, delay, endPause, true)));
	}

	public AnimationEntry GetCurrentAnimationEntry(AnimateObject animateObject)
	{
		return animateObject != null ? animateObject.GetAnimationEntry() : null;
	}

	public void RemoveUpdateAnimateList(AnimateObject animateObject)
	{
		m_UpdateAnimateList.Remove(animateObject);
		// Also drops every queued move for the object, so none starts after it is removed.
		m_AnimationQueue.RemoveAll(queued => queued.Key == animateObject);
		if (animateObject != null)
		{
			animateObject.SetAnimationEntry(null);
		}
	}

	public virtual bool PauseForAnimationManager()
	{
		// True while any object is in the update list, including ones waiting out a delay or end
		// pause.
		return m_UpdateAnimateList.Count > 0;
	}

	public virtual void SetAnimationRatesReturnDragObject(AnimateObject animateObject)
	{
		animateObject.SetAnimateMovementRateXY(512.0f);
		animateObject.SetAnimateMovementRateZ(384.0f);
		animateObject.SetAnimateRotationRate(180.0f);
		animateObject.SetAnimateScaleRate(0.4f);
		animateObject.SetAnimateInternalRotationRate(324.0f);
	}

	public void AddOnBeginAnimationCallback(Action<AnimateObject, uint, int, int, int, int> callback) { m_OnBeginAnimation.Add(callback); }

	public void RemoveOnBeginAnimationCallback(Action<AnimateObject, uint, int, int, int, int> callback) { m_OnBeginAnimation.Remove(callback); }

	public void AddOnEndAnimationCallback(Action<AnimateObject, uint, int, int, int, int> callback) { m_OnEndAnimation.Add(callback); }

	public void RemoveOnEndAnimationCallback(Action<AnimateObject, uint, int, int, int, int> callback) { m_OnEndAnimation.Remove(callback); }

	protected virtual void Update()
	{
		float deltaTime = Time.deltaTime;
		// Iterates a copy because removals and EndAnimation change the list inside the loop.
		foreach (AnimateObject animateObject in m_UpdateAnimateList.ToArray())
		{
			AnimationEntry entry = animateObject != null ? animateObject.GetAnimationEntry() : null;
			// An object or target that is gone is dropped together with its queued moves.
			if (entry == null || entry.m_Target == null)
			{
				RemoveUpdateAnimateList(animateObject);
				continue;
			}
			if (entry.m_Delay > 0.0f)
			{
				// Leftover time is not carried: a delay of 0.05 with 0.02 second frames goes 0.03,
				// 0.01, -0.01, and motion starts on the fourth frame.
				entry.m_Delay -= deltaTime;
				continue;
			}
			if (!entry.m_bArrived)
			{
				Transform moving = animateObject.transform;
				Vector3 position = moving.position;
				Vector3 target = entry.m_Target.position + entry.m_Offset;
				// X and Y move together at the XY rate, 10.24 units per frame at 512 and 0.02
				// seconds, while z moves on its own at the Z rate.
				Vector3 flat = Vector3.MoveTowards(new Vector3(position.x, position.y), new Vector3(target.x, target.y), animateObject.GetAnimateMovementRateXY() * deltaTime);
				float z = Mathf.MoveTowards(position.z, target.z, animateObject.GetAnimateMovementRateZ() * deltaTime);
				moving.position = new Vector3(flat.x, flat.y, z);
				moving.rotation = Quaternion.RotateTowards(moving.rotation, entry.m_Target.rotation, animateObject.GetAnimateRotationRate() * deltaTime);
				// MoveTowards lands exactly on the target within one step, and Unity's quaternion
				// equality tolerates tiny differences, so this test is reached.
				if (moving.position == target && moving.rotation == entry.m_Target.rotation)
				{
					entry.m_bArrived = true;
					animateObject.OnReachDestination(entry.m_SourceLocator, entry.m_DestinationLocator);
				}
				// The arrival frame does not start the end pause; it counts down from the next
				// frame.
				continue;
			}
			entry.m_EndPause -= deltaTime;
			// An end pause of 0.05 at 0.02 seconds a frame ends on the third frame after arrival;
			// a pause of 0 ends on the first.
			if (entry.m_EndPause <= 0.0f)
			{
				EndAnimation(animateObject, entry);
			}
		}
	}

	private void EndAnimation(AnimateObject animateObject, AnimationEntry entry)
	{
		// The object leaves the list and its entry is cleared before any callback, so IsAnimating
		// is false inside them and a QueueAnimation called from one starts at once.
		m_UpdateAnimateList.Remove(animateObject);
		animateObject.SetAnimationEntry(null);
		if (entry.m_bReparent)
		{
			// true keeps the world position while changing the parent.
			animateObject.transform.SetParent(entry.m_Target, true);
		}
		foreach (Action<AnimateObject, uint, int, int, int, int> callback in m_OnEndAnimation.ToArray())
		{
			callback(animateObject, entry.m_Flags, entry.m_SourceLocatorIndex, entry.m_SourceLocatorInstanceID, entry.m_DestinationLocatorIndex, entry.m_DestinationLocatorInstanceID);
		}
		animateObject.OnEndAnimation(entry.m_SourceLocator, entry.m_DestinationLocator);
		if (animateObject.GetDestroyAfterAnimation())
		{
			// Removing first drops the object's queued moves, so none of them start.
			RemoveUpdateAnimateList(animateObject);
			animateObject.DestroyAnimation();
			return;
		}
		// FindIndex takes the earliest queued move, so an object's moves run in the order they
		// were queued.
		int next = m_AnimationQueue.FindIndex(queued => queued.Key == animateObject);
		if (next >= 0)
		{
			AnimationEntry queued = m_AnimationQueue[next].Value;
			m_AnimationQueue.RemoveAt(next);
			// The queued entry is started afresh through StartAnimation, with reparenting on.
			StartAnimation(animateObject, queued.m_SourceLocatorIndex, queued.m_SourceLocatorInstanceID, queued.m_DestinationLocatorIndex, queued.m_DestinationLocatorInstanceID, queued.m_Flags, queued.m_Offset, queued.m_Delay, queued.m_EndPause, true);
		}
	}
}
