// Stand-in for UnityEngine.Transform and UnityEngine.RectTransform: hierarchy and local/world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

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

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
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

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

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

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

		public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

		public Vector3 TransformVector(Vector3 vector) => TransformPoint(vector) - TransformPoint(Vector3.zero);

		private static float Divide(float a, float b) => b == 0f ? 0f : a / b;

		public void Translate(Vector3 translation) => Translate(translation, Space.Self);

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
			{
				m_localRotation = m_localRotation * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);

		public void Rotate(Vector3 axis, float angle) => m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);

		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public Transform root => m_parent == null ? this : m_parent.root;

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

		public void DetachChildren()
		{
			foreach (Transform child in ChildrenSnapshot())
			{
				child.SetParent(null, true);
			}
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_parent)
			{
				if (t == parent)
				{
					return true;
				}
			}
			return false;
		}

		public int GetSiblingIndex() => m_parent == null ? 0 : m_parent.m_children.IndexOf(this);

		public void SetSiblingIndex(int index)
		{
			if (m_parent != null)
			{
				List<Transform> siblings = m_parent.m_children;
				siblings.Remove(this);
				siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
			}
		}

		public void SetAsFirstSibling() => SetSiblingIndex(0);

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
		internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
		internal Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 m_sizeDelta = new Vector2(100f, 100f);
		internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMin
		{
			get { return m_anchorMin; }
			set { m_anchorMin = value; }
		}

		public Vector2 anchorMax
		{
			get { return m_anchorMax; }
			set { m_anchorMax = value; }
		}

		public Vector2 sizeDelta
		{
			get { return m_sizeDelta; }
			set { m_sizeDelta = value; }
		}

		public Vector2 pivot
		{
			get { return m_pivot; }
			set { m_pivot = value; }
		}

		private Rect ParentRect => m_parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

		// The point of the parent's rect that anchoredPosition is measured from.
		private Vector2 AnchorReference
		{
			get
			{
				Rect pr = ParentRect;
				return new Vector2(
					pr.x + pr.width * Mathf.LerpUnclamped(m_anchorMin.x, m_anchorMax.x, m_pivot.x),
					pr.y + pr.height * Mathf.LerpUnclamped(m_anchorMin.y, m_anchorMax.y, m_pivot.y));
			}
		}

		public Vector2 anchoredPosition
		{
			get { return (Vector2)m_localPosition - AnchorReference; }
			set
			{
				Vector2 p = AnchorReference + value;
				m_localPosition = new Vector3(p.x, p.y, m_localPosition.z);
			}
		}

		public Rect rect
		{
			get
			{
				Rect pr = ParentRect;
				Vector2 size = new Vector2(
					pr.width * (m_anchorMax.x - m_anchorMin.x) + m_sizeDelta.x,
					pr.height * (m_anchorMax.y - m_anchorMin.y) + m_sizeDelta.y);
				return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
			}
		}

		public void SetSizeWithCurrentAnchors(RectTransform.Axis axis, float size)
		{
			Rect pr = ParentRect;
			int i = (int)axis;
			Vector2 sd = m_sizeDelta;
			sd[i] = size - (i == 0 ? pr.width : pr.height) * (m_anchorMax[i] - m_anchorMin[i]);
			m_sizeDelta = sd;
		}

		public enum Axis
		{
			Horizontal = 0,
			Vertical = 1
		}
	}
}
