using System;
using System.Collections.Generic;
using UnityEngine;

namespace SyneNo
{
	/// <summary>
	/// Tells listeners when a draggable object is picked up and moved, and sends it back where it
	/// came from when it is let go. The pointer input that calls it is the engine's.
	/// </summary>
	public class DragManager : MonoBehaviour
	{
		private List<Action<DragObject>> m_OnBeginDrag = new List<Action<DragObject>>();
		private List<Action<DragObject>> m_OnUpdateDrag = new List<Action<DragObject>>();

		public void AddOnBeginDragCallback(Action<DragObject> callback) { m_OnBeginDrag.Add(callback); }

		public void RemoveOnBeginDragCallback(Action<DragObject> callback) { m_OnBeginDrag.Remove(callback); }

		public void AddOnUpdateDragCallback(Action<DragObject> callback) { m_OnUpdateDrag.Add(callback); }

		public void RemoveOnUpdateDragCallback(Action<DragObject> callback) { m_OnUpdateDrag.Remove(callback); }

		public void BeginDrag(DragObject dragObject)
		{
			Run(m_OnBeginDrag, dragObject);
		}

		public void UpdateDrag(DragObject dragObject)
		{
			Run(m_OnUpdateDrag, dragObject);
		}

		public void EndDrag(DragObject dragObject)
		{
			AnimationManager animationManager = dragObject.GetAnimationManager();
			AnimationEntry entry = dragObject.GetLastAnimationEntry();
			if (animationManager != null && entry != null
				&& animationManager.StartAnimation(dragObject, AnimationManager.k_animLocationNone, 0, entry.m_DestinationLocatorIndex, entry.m_DestinationLocatorInstanceID, 0, Vector3.zero, 0.0f, 0.0f, true))
			{
				animationManager.SetAnimationRatesReturnDragObject(dragObject);
			}
		}

		private void Run(List<Action<DragObject>> callbacks, DragObject dragObject)
		{
			if (!dragObject.IsDraggable())
			{
				return;
			}
			foreach (Action<DragObject> callback in callbacks.ToArray())
			{
				callback(dragObject);
			}
		}
	}
}
