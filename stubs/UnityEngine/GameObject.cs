// Stand-in for the engine's GameObject: components, active state and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		private Transform m_Transform;

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject() : this("New Game Object", false)
		{
		}

		internal GameObject(string name, bool rectTransform)
		{
			this.name = name;
			m_Transform = rectTransform ? new RectTransform() : new Transform();
			m_Transform.gameObject = this;
			m_Components.Add(m_Transform);
			PlayerLoop.s_GameObjects.Add(this);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public string tag { get; set; } = "Untagged";

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get { return !m_Destroyed && m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
			{
				return;
			}
			if (value)
			{
				m_ActiveSelf = true;
				Activate();
			}
			else
			{
				bool wasActive = activeInHierarchy;
				m_ActiveSelf = false;
				if (wasActive)
				{
					Deactivate();
				}
			}
		}

		// Awake (once) and OnEnable for every component of this hierarchy that is now active.
		internal void Activate()
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (Component component in m_Components.ToArray())
			{
				component.OnActivated();
			}
			foreach (Transform child in transform.m_Children.ToArray())
			{
				child.gameObject.Activate();
			}
		}

		internal void Deactivate()
		{
			foreach (Component component in m_Components.ToArray())
			{
				component.OnDeactivated();
			}
			foreach (Transform child in transform.m_Children.ToArray())
			{
				if (child.gameObject.m_ActiveSelf)
				{
					child.gameObject.Deactivate();
				}
			}
		}

		public T GetComponent<T>()
		{
			foreach (Component component in m_Components)
			{
				if (component is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		private void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component component in m_Components)
			{
				if (component is T t)
				{
					found.Add(t);
				}
			}
			foreach (Transform child in transform.m_Children)
			{
				child.gameObject.Collect(found, includeInactive);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			if (typeof(T) == typeof(RectTransform) && !(m_Transform is RectTransform))
			{
				RectTransform rect = new RectTransform();
				rect.gameObject = this;
				rect.CopyLocal(m_Transform);
				Transform parent = m_Transform.parent;
				foreach (Transform child in m_Transform.m_Children.ToArray())
				{
					child.SetParent(rect, false);
				}
				m_Components[m_Components.IndexOf(m_Transform)] = rect;
				m_Transform.SetParent(null, false);
				m_Transform = rect;
				rect.SetParent(parent, false);
				return rect as T;
			}
			T component = (T)Activator.CreateInstance(typeof(T), true);
			component.gameObject = this;
			m_Components.Add(component);
			if (activeInHierarchy)
			{
				component.OnActivated();
			}
			return component;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject gameObject in PlayerLoop.s_GameObjects)
			{
				if (gameObject.tag == tag && gameObject.activeInHierarchy)
				{
					return gameObject;
				}
			}
			return null;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		/// <summary>
		/// When no component has the method, this stub does nothing. Unity's default
		/// RequireReceiver logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component component in m_Components.ToArray())
			{
				if (component is MonoBehaviour)
				{
					MethodInfo method = PlayerLoop.FindMethod(component.GetType(), methodName);
					if (method != null)
					{
						method.Invoke(component, method.GetParameters().Length == 0 ? null : new object[] { value });
					}
				}
			}
		}

		internal void DestroyNow()
		{
			if (m_Destroyed)
			{
				return;
			}
			if (activeInHierarchy)
			{
				Deactivate();
			}
			m_ActiveSelf = false;
			foreach (Transform child in transform.m_Children.ToArray())
			{
				child.gameObject.DestroyNow();
			}
			foreach (Component component in m_Components.ToArray())
			{
				component.DestroyNow();
			}
			transform.SetParent(null, false);
			m_Destroyed = true;
			PlayerLoop.s_GameObjects.Remove(this);
		}
	}
}
