// Stand-in for Unity's Instantiate: deep copies of GameObject trees with their serialized fields.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
			{
				throw new System.ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceRoot == null)
			{
				Object copy = (Object)Serializer.CreateInstance(original.GetType());
				Serializer.CopyFields(original, copy, null);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject so)
				{
					so.Awaken();
				}
				return copy;
			}
			Dictionary<Object, Object> remap = new Dictionary<Object, Object>();
			GameObject root = CloneTree(sourceRoot, remap);
			root.name = sourceRoot.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in remap)
			{
				if (pair.Key is Component c && !(c is Transform))
				{
					Serializer.CopyFields(c, pair.Value, remap);
				}
			}
			Transform t = root.transform;
			if (parent != null)
			{
				t.SetParentInternal(parent);
				if (worldSpace)
				{
					t.position = sourceRoot.transform.position;
					t.rotation = sourceRoot.transform.rotation;
				}
			}
			else if (sourceRoot.transform.parent != null)
			{
				t.position = sourceRoot.transform.position;
				t.rotation = sourceRoot.transform.rotation;
			}
			if (position.HasValue)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			if (root.activeInHierarchy)
			{
				root.Activate();
			}
			return remap[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> remap)
		{
			Transform st = source.transform;
			GameObject go = new GameObject(source.name, st is RectTransform);
			go.tag = source.tag;
			go.layer = source.layer;
			go.m_activeSelf = source.m_activeSelf;
			Transform t = go.transform;
			t.m_localPosition = st.m_localPosition;
			t.m_localRotation = st.m_localRotation;
			t.m_localScale = st.m_localScale;
			// Only the size delta is copied here besides local position, rotation and scale, while
			// Unity's Instantiate copies every serialized value of a RectTransform, anchors and
			// pivot included.
			if (st is RectTransform srt && t is RectTransform rt)
			{
				rt.m_sizeDelta = srt.m_sizeDelta;
			}
			remap[source] = go;
			remap[st] = t;
			foreach (Component c in source.m_components)
			{
				if (!(c is Transform) && !c.m_destroyed)
				{
					Component copy = (Component)Serializer.CreateInstance(c.GetType());
					go.Attach(copy);
					remap[c] = copy;
				}
			}
			foreach (Transform child in st.ChildrenSnapshot())
			{
				GameObject childCopy = CloneTree(child.gameObject, remap);
				childCopy.transform.SetParentInternal(t);
			}
			return go;
		}
	}
}
