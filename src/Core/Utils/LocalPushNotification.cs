using System;
using System.Collections;
using UnityEngine.iOS;

namespace Core.Utils
{
	/// <summary>
	/// Device reminders: each is scheduled a delay from now, and a launch or resume clears them all.
	/// </summary>
	public static class LocalPushNotification
	{
		private const string EXTRA_KEY = "extra";

		public static void SendLocalPushNotification(long delayMs, string title, string message, string extra)
		{
			LocalNotification notification = new LocalNotification();
			notification.fireDate = DateTime.Now.AddMilliseconds(delayMs);
			notification.alertTitle = title;
			notification.alertBody = message;
			if (!string.IsNullOrEmpty(extra))
			{
				notification.userInfo = new Hashtable { { EXTRA_KEY, extra } };
			}
			NotificationServices.ScheduleLocalNotification(notification);
		}

		public static void CancelAllLocalNotifications()
		{
			NotificationServices.CancelAllLocalNotifications();
		}
	}
}
