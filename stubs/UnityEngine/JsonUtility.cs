// Stand-in for UnityEngine.JsonUtility: public and [SerializeField] fields of [Serializable] types, as Unity writes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) => ToJson(obj, false);

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
			{
				return "";
			}
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				{
					WriteObject(writer, obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static void WriteObject(Utf8JsonWriter writer, object obj)
		{
			writer.WriteStartObject();
			foreach (FieldInfo f in Serializer.Fields(obj.GetType()))
			{
				writer.WritePropertyName(f.Name);
				WriteValue(writer, f.GetValue(obj), f.FieldType);
			}
			writer.WriteEndObject();
		}

		private static void WriteValue(Utf8JsonWriter writer, object value, Type type)
		{
			if (typeof(Object).IsAssignableFrom(type))
			{
				writer.WriteStartObject();
				writer.WriteNumber("instanceID", value is Object o && o != null ? o.GetInstanceID() : 0);
				writer.WriteEndObject();
				return;
			}
			if (type == typeof(string))
			{
				writer.WriteStringValue((string)value ?? "");
				return;
			}
			if (type.IsArray || value is IList)
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				writer.WriteStartArray();
				if (value != null)
				{
					foreach (object item in (IList)value)
					{
						WriteValue(writer, item, element);
					}
				}
				writer.WriteEndArray();
				return;
			}
			if (type.IsEnum)
			{
				writer.WriteNumberValue(Convert.ToInt64(value));
				return;
			}
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean: writer.WriteBooleanValue((bool)value); return;
				case TypeCode.Single: writer.WriteNumberValue((float)value); return;
				case TypeCode.Double: writer.WriteNumberValue((double)value); return;
				case TypeCode.Char: writer.WriteNumberValue((char)value); return;
				case TypeCode.UInt64: writer.WriteNumberValue((ulong)value); return;
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
					writer.WriteNumberValue(Convert.ToInt64(value));
					return;
			}
			WriteObject(writer, value ?? Serializer.CreateInstance(type));
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			// Any type is created here; Unity's FromJson throws for MonoBehaviour and
			// ScriptableObject types, which need FromJsonOverwrite.
			object obj = Serializer.CreateInstance(type);
			FromJsonOverwrite(json, obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			// Malformed JSON throws System.Text.Json's JsonException here, where Unity throws an
			// ArgumentException reporting a JSON parse error.
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object)
				{
					throw new ArgumentException("JSON must represent an object type.");
				}
				ReadObject(doc.RootElement, objectToOverwrite);
			}
		}

		private static void ReadObject(JsonElement json, object target)
		{
			foreach (FieldInfo f in Serializer.Fields(target.GetType()))
			{
				if (json.TryGetProperty(f.Name, out JsonElement value))
				{
					f.SetValue(target, ReadValue(value, f.FieldType, f.GetValue(target)));
				}
			}
		}

		private static object ReadValue(JsonElement json, Type type, object existing)
		{
			if (typeof(Object).IsAssignableFrom(type))
			{
				return existing;
			}
			if (Serializer.IsCollection(type))
			{
				IEnumerable<JsonElement> items = json.ValueKind == JsonValueKind.Array ? json.EnumerateArray() : Array.Empty<JsonElement>();
				return ValueReader.Collection(type, items, (item, element) => ReadValue(item, element, null));
			}
			if (json.ValueKind == JsonValueKind.Object)
			{
				object nested = existing ?? Serializer.CreateInstance(type);
				ReadObject(json, nested);
				return nested;
			}
			if (type == typeof(string) && json.ValueKind != JsonValueKind.String)
			{
				return existing;
			}
			if (json.ValueKind == JsonValueKind.Null)
			{
				return existing;
			}
			if (type.IsEnum && json.ValueKind == JsonValueKind.Number)
			{
				return Enum.ToObject(type, json.GetInt64());
			}
			return ValueReader.Scalar(json, type);
		}
	}
}
