// Stand-in for the engine's Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				if (gameObject != null && gameObject.activeInHierarchy && m_Awoken)
				{
					if (value)
					{
						PlayerLoop.Call(this, "OnEnable");
					}
					else
					{
						OnDisabled();
					}
				}
			}
		}

		/// <summary>
		/// Internal in this stub, whereas Unity's Behaviour.isActiveAndEnabled is public.
		/// </summary>
		internal bool isActiveAndEnabled
		{
			get { return m_Enabled && gameObject.activeInHierarchy; }
		}

		internal override void OnActivated()
		{
			if (!m_Awoken)
			{
				m_Awoken = true;
				PlayerLoop.s_Components.Add(this);
				PlayerLoop.Call(this, "Awake");
			}
			if (m_Enabled && !m_Destroyed)
			{
				PlayerLoop.Call(this, "OnEnable");
			}
		}

		internal override void OnDeactivated()
		{
			if (m_Enabled)
			{
				OnDisabled();
			}
		}

		internal virtual void OnDisabled()
		{
			PlayerLoop.Call(this, "OnDisable");
		}
	}
}
