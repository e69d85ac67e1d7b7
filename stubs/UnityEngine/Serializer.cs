// Stand-in for Unity's serialization rules: which fields are serialized, and deep copies that follow them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serializer
	{
		private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		private static readonly Assembly s_engine = typeof(Object).Assembly;

		// Engine-side types (this assembly) keep all their state, as the native engine does.
		internal static bool IsEngineType(Type t) => t.Assembly == s_engine;

		internal static FieldInfo[] Fields(Type type)
		{
			if (!s_fields.TryGetValue(type, out FieldInfo[] fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component); t = t.BaseType)
				{
					bool engine = IsEngineType(t);
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (engine ? IsEngineCopied(f) : IsSerialized(f))
						{
							list.Add(f);
						}
					}
				}
				fields = list.ToArray();
				s_fields[type] = fields;
			}
			return fields;
		}

		private static bool IsEngineCopied(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && f.DeclaringType != typeof(MonoBehaviour) && f.DeclaringType != typeof(Transform) && f.DeclaringType != typeof(RectTransform) && IsSerializableType(f.FieldType, true);
		}

		private static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)))
			{
				return false;
			}
			// [SerializeReference] is not recognized, so a private field needs [SerializeField],
			// and an interface or abstract field type is never serialized, unlike in Unity.
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
			{
				return false;
			}
			return IsSerializableType(f.FieldType, false);
		}

		internal static bool IsSerializableType(Type t, bool engine)
		{
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsElementType(t.GetElementType(), engine);
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsElementType(t.GetGenericArguments()[0], engine);
			}
			return IsElementType(t, engine);
		}

		private static bool IsElementType(Type t, bool engine)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (IsCollection(t))
			{
				return engine && IsSerializableType(t, true);
			}
			if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || (t.Namespace != null && t.Namespace.StartsWith("System")))
			{
				return false;
			}
			return engine || t.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(t);
		}

		internal static bool IsCollection(Type t) => t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

		// A copy of a serialized value: Unity objects mapped through remap (kept when absent), collections
		// and serializable classes copied through.
		internal static object Copy(object value, Dictionary<Object, Object> remap)
		{
			switch (value)
			{
				case null:
					return null;
				case Object o:
					return remap != null && remap.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _:
					return value;
				case Array array:
					Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++)
					{
						copy.SetValue(Copy(array.GetValue(i), remap), i);
					}
					return copy;
				case IList list when IsCollection(value.GetType()):
					IList listCopy = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list)
					{
						listCopy.Add(Copy(item, remap));
					}
					return listCopy;
			}
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || (type.IsValueType && IsEngineType(type)))
			{
				return value;
			}
			object target = type.IsValueType ? value : CreateInstance(type);
			CopyFields(value, target, remap);
			return target;
		}

		internal static void CopyFields(object source, object target, Dictionary<Object, Object> remap)
		{
			foreach (FieldInfo f in Fields(source.GetType()))
			{
				f.SetValue(target, Copy(f.GetValue(source), remap));
			}
		}

		internal static object CreateInstance(Type type)
		{
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		}
	}
}
