/*
 * Localised texts stored as a serialisable asset of key and text pairs.
 */
using System;
using UnityEngine;

namespace Core.Localisation
{
	public class StringTable : ScriptableObject
	{
		[Serializable]
		public class Entry
		{
			public string key;
			public string text;
		}

		public Entry[] entries;
	}
}
