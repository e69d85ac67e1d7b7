// Stand-in for UnityEngine.Object: names, Unity's fake null, Instantiate and Destroy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int s_nextId;

		private string m_name = "";
		private readonly int m_instanceId = --s_nextId;
		internal bool m_destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject.m_name : m_name; }
			set
			{
				if (this is Component c)
				{
					c.gameObject.m_name = value;
				}
				else
				{
					m_name = value;
				}
			}
		}

		public int GetInstanceID() => m_instanceId;

		public override int GetHashCode() => m_instanceId;

		public override bool Equals(object other) => other is Object o ? this == o : other == null && m_destroyed;

		public override string ToString() => name + " (" + GetType().FullName + ")";

		private static bool IsNull(Object o) => (object)o == null || o.m_destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object exists) => !IsNull(exists);

		public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);

		public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, true, position, rotation);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Instantiate(original, parent, true, position, rotation);

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

		public static void Destroy(Object obj) => Destroy(obj, 0f);

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
			{
				EngineHost.ScheduleDestroy(obj, Time.time + t);
			}
		}

		/// <summary>
		/// The body is empty in this stub, while Unity keeps the target alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineHost.FindAll(type))
			{
				return o;
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (Object o in EngineHost.FindAll(typeof(T)))
			{
				found.Add((T)o);
			}
			return found.ToArray();
		}
	}
}
