using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Hands the rules library's game events, in order, to the handlers registered for their type.
/// </summary>
public class GameEventBuffer
{
	private Dictionary<uint, List<Action<IntPtr, GameEventFeedback>>> m_Handlers = new Dictionary<uint, List<Action<IntPtr, GameEventFeedback>>>();

	public void RegisterEventHandler(uint eventType, Action<IntPtr, GameEventFeedback> handler)
	{
		List<Action<IntPtr, GameEventFeedback>> handlers;
		if (!m_Handlers.TryGetValue(eventType, out handlers))
		{
			handlers = new List<Action<IntPtr, GameEventFeedback>>();
			m_Handlers[eventType] = handlers;
		}
		handlers.Add(handler);
	}

	/// <summary>
	/// Stops after an event whose feedback asks to break from the update loop.
	/// </summary>
	public void ProcessEvents()
	{
		uint eventType;
		byte[] eventData;
		while (AscensionLib.GetNextGameEvent(out eventType, out eventData))
		{
			GameEventFeedback feedback = new GameEventFeedback();
			List<Action<IntPtr, GameEventFeedback>> handlers;
			if (m_Handlers.TryGetValue(eventType, out handlers))
			{
				GCHandle handle = GCHandle.Alloc(eventData, GCHandleType.Pinned);
				try
				{
					foreach (Action<IntPtr, GameEventFeedback> handler in handlers)
					{
						handler(handle.AddrOfPinnedObject(), feedback);
					}
				}
				finally
				{
					handle.Free();
				}
			}
			if (feedback.bBreakFromUpdateLoop)
			{
				break;
			}
		}
	}
}
