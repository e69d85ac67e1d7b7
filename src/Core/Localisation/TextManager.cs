/*
 * Loads the English string table from Resources into a dictionary, which Get then reads, so
 * Initialize has to run before any Get call.
 */
using System.Collections.Generic;

namespace Core.Localisation
{
	public static class TextManager
	{
		private const string TABLE_PATH = "Localisation/English";

		private static Dictionary<string, string> s_texts;

		public static void Initialize()
		{
			s_texts = new Dictionary<string, string>();
			foreach (StringTable.Entry entry in UnityEngine.Resources.Load<StringTable>(TABLE_PATH).entries)
			{
				// The indexer overwrites, so when a key appears twice the later entry's text wins.
				s_texts[entry.key] = entry.text;
			}
		}

		/// <summary>
		/// A key missing from the table comes back as itself.
		/// </summary>
		public static string Get(string key)
		{
			string text;
			return s_texts.TryGetValue(key, out text) ? text : key;
		}
	}
}
