// Stand-in for the engine's Resources; only FindObjectsOfTypeAll, which sees hidden objects too.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject gameObject in PlayerLoop.s_GameObjects)
			{
				if (gameObject is T t)
				{
					found.Add(t);
				}
				foreach (Component component in gameObject.m_Components)
				{
					if (component is T c)
					{
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}
	}
}
