// Stand-in for UnityEngine.Transform and UnityEngine.RectTransform: hierarchy and local/world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		internal Transform()
		{
		}

		internal Transform[] ChildrenSnapshot() => m_children.ToArray();

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, position);
			return m_parent == null ? p : m_parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = m_parent == null ? position : m_parent.InverseTransformPoint(position);
			p = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
			return new Vector3(Divide(p.x, m_localScale.x), Divide(p.y, m_localScale.y), Divide(p.z, m_localScale.z));
		}

		private static float Divide(float a, float b) => b == 0f ? 0f : a / b;

		public void Rotate(Vector3 eulers) => m_localRotation = m_localRotation * Quaternion.Euler(eulers);

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public int childCount => m_children.Count;

		public Transform GetChild(int index) => m_children[index];

		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_parent)
			{
				return;
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			SetParentInternal(parent);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				m_localScale = new Vector3(Divide(scale.x, ps.x), Divide(scale.y, ps.y), Divide(scale.z, ps.z));
			}
			bool isActive = gameObject.activeInHierarchy;
			if (isActive && !wasActive)
			{
				gameObject.Activate();
			}
			else if (wasActive && !isActive)
			{
				gameObject.Deactivate();
			}
		}

		internal void SetParentInternal(Transform parent)
		{
			if (m_parent != null)
			{
				m_parent.m_children.Remove(this);
			}
			m_parent = parent;
			if (parent != null)
			{
				parent.m_children.Add(this);
			}
		}

		/// <summary>
		/// A root transform reports 0 here, while Unity gives its place among the scene's root
		/// objects.
		/// </summary>
		public int GetSiblingIndex() => m_parent == null ? 0 : m_parent.m_children.IndexOf(this);

		/// <summary>
		/// A root transform is left where it is, while Unity reorders it among the scene's root
		/// objects.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			if (m_parent != null)
			{
				List<Transform> siblings = m_parent.m_children;
				siblings.Remove(this);
				siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
			}
		}

		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public Transform Find(string n) => FindPath(n, false);

		// A path of names separated by '/'; includeSelf makes the first name this transform's own.
		internal Transform FindPath(string path, bool includeSelf)
		{
			Transform t = this;
			string[] parts = path.Split('/');
			int start = 0;
			if (includeSelf)
			{
				if (parts[0] != name)
				{
					return null;
				}
				start = 1;
			}
			for (int i = start; i < parts.Length && t != null; i++)
			{
				Transform next = null;
				foreach (Transform child in t.m_children)
				{
					if (child.name == parts[i])
					{
						next = child;
						break;
					}
				}
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator() => ChildrenSnapshot().GetEnumerator();

		internal RectTransform ToRectTransform()
		{
			RectTransform rt = new RectTransform();
			rt.m_gameObject = gameObject;
			rt.m_localPosition = m_localPosition;
			rt.m_localRotation = m_localRotation;
			rt.m_localScale = m_localScale;
			if (m_parent != null)
			{
				m_parent.m_children[m_parent.m_children.IndexOf(this)] = rt;
				rt.m_parent = m_parent;
			}
			foreach (Transform child in m_children)
			{
				child.m_parent = rt;
				rt.m_children.Add(child);
			}
			gameObject.ReplaceTransform(rt);
			m_destroyed = true;
			return rt;
		}
	}

	public sealed class RectTransform : Transform
	{
		internal Vector2 m_sizeDelta = new Vector2(100f, 100f);

		public Vector2 sizeDelta
		{
			get { return m_sizeDelta; }
			set { m_sizeDelta = value; }
		}

		/// <summary>
		/// This always assumes a centred pivot and takes sizeDelta as the whole size, while Unity
		/// works the rect out from the anchors, the pivot and sizeDelta.
		/// </summary>
		public Rect rect => new Rect(-m_sizeDelta.x / 2f, -m_sizeDelta.y / 2f, m_sizeDelta.x, m_sizeDelta.y);
	}
}
