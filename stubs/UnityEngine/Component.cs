// Stand-in for UnityEngine.Component and UnityEngine.Behaviour.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;
		internal bool m_enabledCalled;

		internal static Component Create(Type type, GameObject go)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			go.Attach(c);
			return c;
		}

		public GameObject gameObject => m_gameObject;

		public Transform transform => m_gameObject.transform;

		/// <summary>
		/// Read-only here; Unity's Component.tag can also be set.
		/// </summary>
		public string tag => m_gameObject.tag;

		internal virtual bool IsEnabled => true;

		// The engine's Awake/OnEnable/OnDisable/OnDestroy; MonoBehaviour sends the messages.
		internal void Activate()
		{
			if (!m_awoken)
			{
				m_awoken = true;
				OnEngineAwake();
				if (m_destroyed || !m_gameObject.activeInHierarchy)
				{
					return;
				}
			}
			if (IsEnabled && !m_enabledCalled)
			{
				m_enabledCalled = true;
				OnEngineEnable();
			}
		}

		internal void Deactivate()
		{
			if (m_enabledCalled)
			{
				m_enabledCalled = false;
				OnEngineDisable();
			}
		}

		internal virtual void OnEngineAwake() { }
		internal virtual void OnEngineEnable() { }
		internal virtual void OnEngineDisable() { }
		internal virtual void OnEngineDestroy() { }

		public T GetComponent<T>() => m_gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>(false);
		public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>(false);
		public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		[SerializeField]
		private bool m_Enabled = true;

		internal override bool IsEnabled => m_Enabled;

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
				if (m_gameObject != null && m_gameObject.activeInHierarchy && !m_destroyed)
				{
					if (value)
					{
						Activate();
					}
					else
					{
						Deactivate();
					}
				}
			}
		}

		public bool isActiveAndEnabled => m_enabledCalled;
	}
}
