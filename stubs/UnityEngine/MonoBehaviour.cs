// Stand-in for the engine's MonoBehaviour: scripts with coroutines, driven by PlayerLoop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(routine);
			m_Coroutines.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in m_Coroutines)
			{
				coroutine.m_Done = true;
			}
			m_Coroutines.Clear();
		}

		internal override void OnDeactivated()
		{
			base.OnDeactivated();
			StopAllCoroutines();
		}
	}
}
