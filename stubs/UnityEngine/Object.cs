// Stand-in for the engine's UnityEngine.Object: names, copies, destruction and the engine's null rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;

		public virtual string name { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.m_Destroyed;
			bool bNull = (object)b == null || b.m_Destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : (other == null && m_Destroyed);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyHierarchy(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component component && !(component is Transform))
				{
					CopyFields(component, (Component)pair.Value, map);
				}
			}
			copy.name = source.name + "(Clone)";
			copy.Activate();
			return (T)map[original];
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			T copy = Instantiate(original);
			GameObject gameObject = copy as GameObject ?? (copy as Component).gameObject;
			gameObject.transform.SetParent(parent, false);
			return copy;
		}

		private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, source.transform is RectTransform);
			copy.tag = source.tag;
			copy.m_ActiveSelf = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.CopyLocal(source.transform);
			foreach (Component component in source.m_Components)
			{
				if (!(component is Transform))
				{
					Component made = (Component)Activator.CreateInstance(component.GetType(), true);
					made.gameObject = copy;
					copy.m_Components.Add(made);
					map[component] = made;
				}
			}
			foreach (Transform child in source.transform.m_Children)
			{
				CopyHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		// Copies the fields the engine serializes (public or [SerializeField]); references into the
		// copied hierarchy point at the copies.
		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
					{
						continue;
					}
					field.SetValue(to, Remap(field.GetValue(from), map));
				}
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object mapped))
			{
				return mapped;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			// Any other value, lists included, is shared with the original here, whereas Unity's
			// Instantiate copies serialized lists and nested serializable objects.
			return value;
		}

		public static void Destroy(Object obj)
		{
			if (obj != null)
			{
				PlayerLoop.s_PendingDestroy.Add(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj is GameObject gameObject)
			{
				gameObject.DestroyNow();
			}
			else if (obj is Component component && obj != null)
			{
				component.DestroyNow();
			}
		}

		/// <summary>
		/// Does nothing in this stub; in Unity it keeps the object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Component component in PlayerLoop.s_Components)
			{
				if (component is T found && component.gameObject.activeInHierarchy)
				{
					return found;
				}
			}
			return null;
		}
	}
}
