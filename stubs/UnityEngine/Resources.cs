// Stand-in for UnityEngine.Resources: prefabs, ScriptableObjects and text assets read from Resources/<path>.json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		internal static void ClearCache() => s_cache.Clear();

		public static Object Load(string path) => Load(path, typeof(Object));

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		internal static Object Load(string path, Type systemTypeInstance)
		{
			if (!s_cache.TryGetValue(path, out Object asset))
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
				if (!File.Exists(file))
				{
					// For a missing file, a type that passes IsPlaceholderType gets a blank,
					// cached object carrying only the file name, and any other type gets null;
					// Unity returns null for every missing asset.
					if (!IsPlaceholderType(systemTypeInstance))
					{
						return null;
					}
					asset = Placeholder(systemTypeInstance, Path.GetFileName(path));
					s_cache[path] = asset;
				}
				else if (systemTypeInstance == typeof(TextAsset))
				{
					// This is not cached, so each Load makes a new TextAsset, while Unity hands
					// back the same object for an asset that is already loaded.
					asset = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
				}
				else
				{
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
					{
						asset = new PrefabReader(path).Read(doc.RootElement.Clone(), s_cache);
					}
				}
			}
			return AsType(asset, systemTypeInstance);
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> found = new List<T>();
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (Directory.Exists(dir))
			{
				string[] files = Directory.GetFiles(dir, "*.json");
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
				{
					T asset = Load<T>(path + "/" + Path.GetFileNameWithoutExtension(file));
					if (asset != null)
					{
						found.Add(asset);
					}
				}
			}
			return found.ToArray();
		}

		private static Object AsType(Object asset, Type type)
		{
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
			{
				return go.GetComponent(type);
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		// Art, sound and fonts: blank objects that carry only a name.
		internal static bool IsPlaceholderType(Type t) => typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract;

		internal static Object Placeholder(Type t, string name)
		{
			Object o = (Object)Serializer.CreateInstance(t);
			o.name = name;
			EngineHost.s_assets.Add(o);
			return o;
		}
	}

	// Types named in resource files: the short name if unique, else the full name.
	internal static class TypeNames
	{
		private static Dictionary<string, Type> s_types;

		internal static Type Find(string name)
		{
			if (s_types == null)
			{
				s_types = new Dictionary<string, Type>();
				HashSet<string> ambiguous = new HashSet<string>();
				List<Assembly> assemblies = new List<Assembly> { typeof(Object).Assembly };
				try
				{
					assemblies.Add(Assembly.Load("Plinko"));
				}
				catch (IOException)
				{
				}
				foreach (Assembly a in assemblies)
				{
					foreach (Type t in a.GetTypes())
					{
						s_types[t.FullName] = t;
						if (s_types.ContainsKey(t.Name) && s_types[t.Name] != t)
						{
							ambiguous.Add(t.Name);
						}
						else
						{
							s_types[t.Name] = t;
						}
					}
				}
				foreach (string n in ambiguous)
				{
					s_types.Remove(n);
				}
			}
			if (s_types.TryGetValue(name, out Type found))
			{
				return found;
			}
			throw new ArgumentException("Unknown or ambiguous type in a resource: " + name);
		}
	}

	// Builds a prefab tree or a ScriptableObject from its JSON description.
	internal class PrefabReader
	{
		private readonly string m_path;
		private GameObject m_root;
		private readonly List<(object target, JsonElement fields)> m_pending = new List<(object, JsonElement)>();

		internal PrefabReader(string path) { m_path = path; }

		internal Object Read(JsonElement json, Dictionary<string, Object> cache)
		{
			if (json.TryGetProperty("scriptableObject", out JsonElement soType))
			{
				ScriptableObject so = (ScriptableObject)Serializer.CreateInstance(TypeNames.Find(soType.GetString()));
				so.name = Path.GetFileName(m_path);
				cache[m_path] = so;
				EngineHost.s_assets.Add(so);
				if (json.TryGetProperty("fields", out JsonElement soFields))
				{
					SetFields(so, soFields);
				}
				so.Awaken();
				return so;
			}
			m_root = Build(json, null);
			cache[m_path] = m_root;
			foreach ((object target, JsonElement fields) in m_pending)
			{
				SetFields(target, fields);
			}
			return m_root;
		}

		private GameObject Build(JsonElement json, Transform parent)
		{
			bool rect = json.TryGetProperty("rect", out JsonElement r) && r.GetBoolean();
			GameObject go = new GameObject(Str(json, "name", "GameObject"), rect, true);
			go.tag = Str(json, "tag", "Untagged");
			go.layer = json.TryGetProperty("layer", out JsonElement layer) ? layer.GetInt32() : 0;
			go.m_activeSelf = !json.TryGetProperty("active", out JsonElement active) || active.GetBoolean();
			Transform t = go.transform;
			if (json.TryGetProperty("position", out JsonElement p))
			{
				t.m_localPosition = (Vector3)ValueReader.Vector(p, typeof(Vector3));
			}
			if (json.TryGetProperty("rotation", out JsonElement rot))
			{
				t.m_localRotation = Quaternion.Euler((Vector3)ValueReader.Vector(rot, typeof(Vector3)));
			}
			if (json.TryGetProperty("scale", out JsonElement s))
			{
				t.m_localScale = (Vector3)ValueReader.Vector(s, typeof(Vector3));
			}
			if (parent != null)
			{
				t.SetParentInternal(parent);
			}
			if (json.TryGetProperty("components", out JsonElement components))
			{
				foreach (JsonElement c in components.EnumerateArray())
				{
					Type type = TypeNames.Find(c.GetProperty("type").GetString());
					if (type == typeof(RectTransform) && !(t is RectTransform))
					{
						t = t.ToRectTransform();
					}
					Component component = typeof(Transform).IsAssignableFrom(type) ? t : Component.Create(type, go);
					if (c.TryGetProperty("enabled", out JsonElement enabled) && component is Behaviour b)
					{
						b.enabled = enabled.GetBoolean();
					}
					if (c.TryGetProperty("fields", out JsonElement fields))
					{
						m_pending.Add((component, fields));
					}
				}
			}
			if (json.TryGetProperty("children", out JsonElement children))
			{
				foreach (JsonElement child in children.EnumerateArray())
				{
					Build(child, t);
				}
			}
			return go;
		}

		private static string Str(JsonElement json, string key, string fallback) => json.TryGetProperty(key, out JsonElement v) ? v.GetString() : fallback;

		private void SetFields(object target, JsonElement fields)
		{
			Type type = target.GetType();
			foreach (JsonProperty prop in fields.EnumerateObject())
			{
				FieldInfo field = FindField(type, prop.Name);
				if (field != null)
				{
					field.SetValue(target, Value(prop.Value, field.FieldType));
					continue;
				}
				PropertyInfo property = Serializer.IsEngineType(type) ? type.GetProperty(prop.Name, BindingFlags.Instance | BindingFlags.Public) : null;
				if (property == null || !property.CanWrite)
				{
					throw new ArgumentException("Resource " + m_path + ": " + type.Name + " has no serialized field " + prop.Name);
				}
				property.SetValue(target, Value(prop.Value, property.PropertyType));
			}
		}

		private static FieldInfo FindField(Type type, string name)
		{
			foreach (FieldInfo f in Serializer.Fields(type))
			{
				if (f.Name == name)
				{
					return f;
				}
			}
			return null;
		}

		private object Value(JsonElement json, Type type)
		{
			if (json.ValueKind == JsonValueKind.Null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				return Reference(json, type);
			}
			if (Serializer.IsCollection(type))
			{
				return ValueReader.Collection(type, json.EnumerateArray(), Value);
			}
			if (json.ValueKind == JsonValueKind.Object)
			{
				object nested = Serializer.CreateInstance(type);
				SetFields(nested, json);
				return nested;
			}
			return ValueReader.Scalar(json, type);
		}

		private Object Reference(JsonElement json, Type type)
		{
			if (json.ValueKind == JsonValueKind.String && Resources.IsPlaceholderType(type))
			{
				return Resources.Placeholder(type, json.GetString());
			}
			if (json.TryGetProperty("resource", out JsonElement resource))
			{
				return Resources.Load(resource.GetString(), type);
			}
			string path = json.GetProperty("ref").GetString();
			Transform t = path == "" ? m_root.transform : m_root.transform.Find(path);
			if (t == null)
			{
				throw new ArgumentException("Resource " + m_path + ": no object at " + path);
			}
			if (json.TryGetProperty("component", out JsonElement component))
			{
				return t.gameObject.GetComponent(TypeNames.Find(component.GetString()));
			}
			if (type == typeof(GameObject))
			{
				return t.gameObject;
			}
			return t.gameObject.GetComponent(type);
		}
	}

	// Scalars and vectors as resource files and JsonUtility write them.
	internal static class ValueReader
	{
		// An array or List<T> of the items, each read as the element type.
		internal static object Collection(Type type, IEnumerable<JsonElement> items, Func<JsonElement, Type, object> read)
		{
			Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
			IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
			foreach (JsonElement item in items)
			{
				list.Add(read(item, element));
			}
			if (!type.IsArray)
			{
				return list;
			}
			Array array = Array.CreateInstance(element, list.Count);
			list.CopyTo(array, 0);
			return array;
		}

		internal static object Scalar(JsonElement json, Type type)
		{
			if (type.IsEnum)
			{
				return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
			}
			if (type == typeof(string))
			{
				return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
			}
			if (type == typeof(bool))
			{
				return json.ValueKind == JsonValueKind.Number ? json.GetInt32() != 0 : json.GetBoolean();
			}
			if (type == typeof(LayerMask))
			{
				return (LayerMask)json.GetInt32();
			}
			if (json.ValueKind == JsonValueKind.Array)
			{
				return Vector(json, type);
			}
			if (type.IsPrimitive)
			{
				return Convert.ChangeType(json.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
			}
			throw new ArgumentException("Cannot read " + json.GetRawText() + " as " + type.Name);
		}

		internal static object Vector(JsonElement json, Type type)
		{
			float[] v = new float[4];
			int i = 0;
			foreach (JsonElement item in json.EnumerateArray())
			{
				v[i++] = item.GetSingle();
			}
			if (type == typeof(Vector2)) return new Vector2(v[0], v[1]);
			if (type == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
			if (type == typeof(Quaternion)) return new Quaternion(v[0], v[1], v[2], v[3]);
			if (type == typeof(Color)) return new Color(v[0], v[1], v[2], i > 3 ? v[3] : 1f);
			throw new ArgumentException("Cannot read an array as " + type.Name);
		}
	}
}
