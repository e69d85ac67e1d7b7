/*
 * Relays the system back button to whatever subscribers are listening.
 */
using System;

namespace Core.Events
{
	public static class GeneralEvents
	{
		public static event Action SystemBackPressed;

		public static void SendSystemBackPressedEvent()
		{
			if (SystemBackPressed != null)
			{
				SystemBackPressed();
			}
		}
	}
}
