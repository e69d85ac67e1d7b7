// Stand-in for UnityEngine.PlayerPrefs: values kept in a JSON file in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static Store s_store;
		private static string s_file;

		private static Store Current
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (s_store == null || file != s_file)
				{
					s_file = file;
					s_store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
				}
				return s_store;
			}
		}

		private static void Write(Store s) => File.WriteAllText(s_file, JsonSerializer.Serialize(s));

		private static void Remove(Store store, string key)
		{
			store.ints.Remove(key);
			store.strings.Remove(key);
		}

		public static void SetInt(string key, int value)
		{
			Store s = Current;
			Remove(s, key);
			s.ints[key] = value;
			// Every set writes the file at once in this stub, while Unity keeps changes in memory
			// until Save or quit.
			Write(s);
		}

		public static void SetString(string key, string value)
		{
			Store s = Current;
			Remove(s, key);
			s.strings[key] = value;
			Write(s);
		}

		public static int GetInt(string key, int defaultValue) => Current.ints.TryGetValue(key, out int v) ? v : defaultValue;

		public static string GetString(string key, string defaultValue) => Current.strings.TryGetValue(key, out string v) ? v : defaultValue;

		public static void Save() => Write(Current);
	}
}
