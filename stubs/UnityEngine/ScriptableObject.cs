// Stand-in for UnityEngine.ScriptableObject.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Serializer.CreateInstance(type);
			so.Awaken();
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

		/// <summary>
		/// An unknown or ambiguous name throws ArgumentException here, while Unity logs an error
		/// and returns null.
		/// </summary>
		public static ScriptableObject CreateInstance(string className) => CreateInstance(TypeNames.Find(className));

		internal void Awaken()
		{
			Messages.Send(this, "Awake", null);
			Messages.Send(this, "OnEnable", null);
		}
	}
}
