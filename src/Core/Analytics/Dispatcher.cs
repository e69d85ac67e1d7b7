/*
 * Passes each analytics event to every provider that Handler lists, turning its name-value pairs
 * into one Hashtable that all the providers share. With no pairs the table is null instead of
 * empty, and a name given twice keeps its last value.
 */
using System.Collections;

namespace Core.Analytics
{
	public static class Dispatcher
	{
		public class Param
		{
			public string name;
			public object value;

			public Param()
			{
			}

			public Param(string name, object value)
			{
				this.name = name;
				this.value = value;
			}
		}

		public static void SendEvent(string eventName, string paramName, object paramValue)
		{
			SendEvent(eventName, new Param(paramName, paramValue));
		}

		/// <summary>
		/// Events sent before Handler.Initialize reach no provider.
		/// </summary>
		public static void SendEvent(string eventName, params Param[] parameters)
		{
			Hashtable table = null;
			// Events without parameters hand the providers a null table, not an empty one.
			if (parameters.Length > 0)
			{
				table = new Hashtable();
				foreach (Param param in parameters)
				{
					// Assigning by index keeps the later value when two parameters share a name.
					table[param.name] = param.value;
				}
			}
			foreach (Provider provider in Handler.Providers)
			{
				provider.LogEvent(eventName, table);
			}
		}
	}
}
