// Stand-in for UnityEngine.GameObject: components, activation, tags, layers and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_isAsset;
		private Transform m_transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
		{
			foreach (Type t in components)
			{
				if (t != typeof(RectTransform) && t != typeof(Transform))
				{
					AddComponent(t);
				}
			}
		}

		internal GameObject(string name, bool rect, bool asset = false)
		{
			this.name = name;
			m_isAsset = asset;
			m_transform = rect ? new RectTransform() : new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (!asset)
			{
				EngineHost.Register(this);
			}
		}

		public Transform transform => m_transform;

		public GameObject gameObject => this;

		/// <summary>
		/// Any string is accepted here; Unity throws when the tag is not defined in its tag
		/// manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		/// <summary>
		/// Unchecked here; Unity rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf => m_activeSelf;

		public bool activeInHierarchy => m_activeSelf && !m_isAsset && !m_destroyed && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy);

		public bool CompareTag(string tag) => this.tag == tag;

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
			{
				return;
			}
			bool parentActive = !m_isAsset && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy);
			m_activeSelf = value;
			if (parentActive)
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

		// Awake (once) and OnEnable for this object and its active children, as they become active.
		internal void Activate()
		{
			foreach (Component c in m_components.ToArray())
			{
				if (!c.m_destroyed && c.m_gameObject == this && activeInHierarchy)
				{
					c.Activate();
				}
			}
			foreach (Transform child in m_transform.ChildrenSnapshot())
			{
				if (child.gameObject.m_activeSelf && activeInHierarchy)
				{
					child.gameObject.Activate();
				}
			}
		}

		internal void Deactivate()
		{
			foreach (Component c in m_components.ToArray())
			{
				c.Deactivate();
			}
			foreach (Transform child in m_transform.ChildrenSnapshot())
			{
				if (child.gameObject.m_activeSelf)
				{
					child.gameObject.Deactivate();
				}
			}
		}

		internal void ReplaceTransform(Transform replacement)
		{
			m_components[m_components.IndexOf(m_transform)] = replacement;
			m_transform = replacement;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform))
			{
				return m_transform is RectTransform ? null : m_transform.ToRectTransform();
			}
			Component c = Component.Create(componentType, this);
			if (activeInHierarchy)
			{
				c.Activate();
			}
			return c;
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
			{
				if (c is T t && !c.m_destroyed)
				{
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			Collect(found, false, true, false);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] found = GetComponentsInChildren<T>(includeInactive);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive, true, true);
			return found.ToArray();
		}

		private void Collect<T>(List<T> found, bool includeInactive, bool self, bool children)
		{
			if (self && (includeInactive || !children || activeInHierarchy))
			{
				foreach (Component c in m_components)
				{
					if (c is T t && !c.m_destroyed)
					{
						found.Add(t);
					}
				}
			}
			if (children)
			{
				foreach (Transform child in m_transform.ChildrenSnapshot())
				{
					child.gameObject.Collect(found, includeInactive, true, true);
				}
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.parent)
			{
				if (t.gameObject.activeInHierarchy)
				{
					T c = t.gameObject.GetComponent<T>();
					if (c != null)
					{
						return c;
					}
				}
			}
			return default(T);
		}


		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_components.ToArray())
			{
				if (c is MonoBehaviour mb && !c.m_destroyed)
				{
					received |= Messages.Send(mb, methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (go.activeInHierarchy && go.m_transform.parent == null)
				{
					Transform found = name.Contains("/") ? go.m_transform.FindPath(name.TrimStart('/'), true) : FindByName(go.m_transform, name);
					if (found != null && found.gameObject.activeInHierarchy)
					{
						return found.gameObject;
					}
				}
			}
			return null;
		}

		private static Transform FindByName(Transform t, string name)
		{
			if (t.gameObject.activeInHierarchy && t.name == name)
			{
				return t;
			}
			foreach (Transform child in t.ChildrenSnapshot())
			{
				Transform found = FindByName(child, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
