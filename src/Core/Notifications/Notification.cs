using System;
using System.Collections;

namespace Core.Notifications
{
	/// <summary>
	/// This is a notification item.  It keeps track of an item and its location.  It is also serializable for state
	/// saving.
	/// </summary>
	[Serializable]
	public class Notification
	{
		private const string LOCATION = "location";
		private const string ITEM = "item";

		public string location = string.Empty;
		public string item = string.Empty;

		public Notification(string itm, string loc)
		{
			item = itm;
			location = loc;
		}

		public Notification(Hashtable table)
		{
			// Both fields come back null, not empty, when the table lacks the key; a non-string
			// value throws on the cast.
			location = (string)table[LOCATION];
			item = (string)table[ITEM];
		}

		public Hashtable GetHashtable()
		{
			Hashtable table = new Hashtable();
			// Keys must match the ones read by the Hashtable constructor, or saved data won't
			// load.
			table.Add(LOCATION, location);
			table.Add(ITEM, item);

			return table;
		}
	}
}
