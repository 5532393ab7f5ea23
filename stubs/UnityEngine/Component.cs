// Stand-in for the engine's Component: the part of a GameObject that scripts and transforms share.
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal bool m_Awoken;

		public GameObject gameObject { get; internal set; }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value)
		{
			gameObject.SendMessage(methodName, value);
		}

		internal virtual void OnActivated()
		{
		}

		internal virtual void OnDeactivated()
		{
		}

		internal virtual void DestroyNow()
		{
			if (m_Destroyed)
			{
				return;
			}
			if (gameObject.activeInHierarchy && !gameObject.m_Destroyed)
			{
				OnDeactivated();
			}
			PlayerLoop.Call(this, "OnDestroy");
			gameObject.m_Components.Remove(this);
			PlayerLoop.s_Components.Remove(this);
			m_Destroyed = true;
		}
	}
}
