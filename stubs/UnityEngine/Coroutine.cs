// Stand-in for the engine's coroutine: an iterator resumed by PlayerLoop when what it waits on is done.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		private object m_Waiting;
		private float m_ResumeTime;
		internal bool m_Done;

		internal Coroutine(IEnumerator routine)
		{
			m_Stack.Push(routine);
		}

		internal bool Ready
		{
			get
			{
				switch (m_Waiting)
				{
					case WaitForSeconds _:
						return Time.time >= m_ResumeTime;
					case AsyncOperation operation:
						return operation.isDone;
					case Coroutine other:
						return other.m_Done;
					// WaitForEndOfFrame and WaitForFixedUpdate are ready at the first check here,
					// unlike Unity, which waits for the frame's end or the physics step.
					default:
						return true;
				}
			}
		}

		internal void Advance()
		{
			while (!m_Done && m_Stack.Count > 0)
			{
				IEnumerator top = m_Stack.Peek();
				if (!top.MoveNext())
				{
					m_Stack.Pop();
					continue;
				}
				m_Waiting = top.Current;
				if (m_Waiting is IEnumerator nested)
				{
					m_Stack.Push(nested);
					continue;
				}
				if (m_Waiting is WaitForSeconds wait)
				{
					m_ResumeTime = Time.time + wait.m_Seconds;
				}
				return;
			}
			m_Done = true;
		}
	}
}
