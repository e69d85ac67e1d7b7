/*
 * Turns the server's hashtables into typed objects and back again. Each class lists key-to-field
 * pairs in AddMappings, and that list is built on the first Fill or ToHashtable. Fill converts
 * every present value into its field's type: nested server objects, arrays and lists recursively,
 * anything else by conversion. ToHashtable undoes this. ServerObjectFactory picks the concrete
 * class from the data's "type" entry, and ServerObjectDocument adds the id and version that decide
 * which copy is newer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;

namespace Evrario
{
	/// <summary>
	/// An object the server sends: its fields are filled from the response's table under the keys
	/// its class maps them to.
	/// </summary>
	[Serializable]
	public class ServerObjectBase
	{
		private Dictionary<string, FieldInfo> m_mappings;

		protected virtual void AddMappings()
		{
		}

		protected void AddMapping<T>(string key, Expression<Func<T>> field)
		{
			// When the lambda's result type differs from the field's, the field access comes
			// wrapped in a conversion; unwrapping it leaves the member access, whose member must
			// be a field.
			Expression body = field.Body is UnaryExpression unary ? unary.Operand : field.Body;
			m_mappings[key] = (FieldInfo)((MemberExpression)body).Member;
		}

		private Dictionary<string, FieldInfo> GetMappings()
		{
			// Built once per instance; overrides call base.AddMappings so the parent's keys stay
			// mapped.
			if (m_mappings == null)
			{
				m_mappings = new Dictionary<string, FieldInfo>();
				AddMappings();
			}
			return m_mappings;
		}

		public void Fill(Hashtable data)
		{
			foreach (KeyValuePair<string, FieldInfo> mapping in GetMappings())
			{
				// A key absent from the data leaves its field as it was, so a partial table only
				// overwrites what it carries.
				if (data.ContainsKey(mapping.Key))
				{
					mapping.Value.SetValue(this, FromData(data[mapping.Key], mapping.Value.FieldType));
				}
			}
		}

		public Hashtable ToHashtable()
		{
			Hashtable data = new Hashtable();
			foreach (KeyValuePair<string, FieldInfo> mapping in GetMappings())
			{
				data[mapping.Key] = ToData(mapping.Value.GetValue(this));
			}
			return data;
		}

		private static object FromData(object value, Type type)
		{
			// A present null becomes the type's default, for example 0 for an int field.
			if (value == null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (typeof(ServerObjectBase).IsAssignableFrom(type))
			{
				ServerObjectBase serverObject = (ServerObjectBase)Activator.CreateInstance(type);
				serverObject.Fill((Hashtable)value);
				return serverObject;
			}
			// Arrays and List<T> both read from an ArrayList; a list is built from the filled
			// array through its collection constructor.
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				ArrayList list = (ArrayList)value;
				Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				Array items = Array.CreateInstance(elementType, list.Count);
				for (int i = 0; i < list.Count; i++)
				{
					items.SetValue(FromData(list[i], elementType), i);
				}
				return type.IsArray ? items : Activator.CreateInstance(type, items);
			}
			// A JSON number for an int field converts culture-independently, so 3.0 becomes 3.
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		private static object ToData(object value)
		{
			if (value is ServerObjectBase serverObject)
			{
				return serverObject.ToHashtable();
			}
			// Strings are not IList, so they pass through unchanged below.
			if (value is IList list)
			{
				ArrayList items = new ArrayList();
				foreach (object item in list)
				{
					items.Add(ToData(item));
				}
				return items;
			}
			return value;
		}
	}

	/// <summary>
	/// A server object stored under its own objectID; a later version of it replaces an earlier one.
	/// </summary>
	[Serializable]
	public class ServerObjectDocument : ServerObjectBase
	{
		public string objectID;
		public int version;

		protected override void AddMappings()
		{
			AddMapping("objectID", () => objectID);
			AddMapping("version", () => version);
		}

		public virtual bool IsNewer(ServerObjectBase serverObjectBase)
		{
			ServerObjectDocument document = serverObjectBase as ServerObjectDocument;
			// A non-document always counts as older; version 3 beats 2, but equal versions are not
			// newer.
			return document == null || version > document.version;
		}
	}

	/// <summary>
	/// The classes that the server's object types ("type" in each object) are read into.
	/// </summary>
	public static class ServerObjectFactory
	{
		private static Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		public static void RegisterType<T>(string typeName)
		{
			s_types[typeName] = typeof(T);
		}

		public static Type GetRegisteredType(Hashtable data)
		{
			Type type;
			string typeName = data["type"] as string;
			// A missing or non-string "type" gives null, and Create then falls back to T.
			return typeName != null && s_types.TryGetValue(typeName, out type) ? type : null;
		}

		/// <summary>
		/// Reads the data into its registered class when that is a T, else into a T.
		/// </summary>
		public static T Create<T>(Hashtable data) where T : ServerObjectBase
		{
			Type type = GetRegisteredType(data);
			// A registered class unrelated to T is ignored, and a plain T is built instead.
			T serverObject = (T)Activator.CreateInstance(type != null && typeof(T).IsAssignableFrom(type) ? type : typeof(T));
			serverObject.Fill(data);
			return serverObject;
		}
	}
}
