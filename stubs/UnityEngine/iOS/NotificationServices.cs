// Stands in for UnityEngine.iOS.NotificationServices and LocalNotification: logs and keeps what it is asked to schedule.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.iOS
{
	[Flags]
	public enum NotificationType
	{
		None = 0,
		Badge = 1,
		Sound = 2,
		Alert = 4
	}

	public sealed class LocalNotification
	{
		public DateTime fireDate;
		public string alertTitle;
		public string alertBody;
		public IDictionary userInfo;
	}

	public static class NotificationServices
	{
		private static readonly List<LocalNotification> s_scheduled = new List<LocalNotification>();

		public static LocalNotification[] scheduledLocalNotifications
		{
			get { return s_scheduled.ToArray(); }
		}

		/// <summary>No push service answers here, so no token ever arrives.</summary>
		public static byte[] deviceToken
		{
			get { return null; }
		}

		public static void RegisterForNotifications(NotificationType notificationTypes)
		{
			Console.WriteLine("[NotificationServices] RegisterForNotifications " + notificationTypes);
		}

		/// <summary>
		/// A scheduled notification is only logged and listed here and never fires at its fireDate,
		/// unlike Unity, which hands it to iOS to deliver.
		/// </summary>
		public static void ScheduleLocalNotification(LocalNotification notification)
		{
			Console.WriteLine("[NotificationServices] ScheduleLocalNotification at " + notification.fireDate.ToString("u") + ": " + notification.alertTitle + " / " + notification.alertBody);
			s_scheduled.Add(notification);
		}

		public static void CancelAllLocalNotifications()
		{
			Console.WriteLine("[NotificationServices] CancelAllLocalNotifications (" + s_scheduled.Count + ")");
			s_scheduled.Clear();
		}
	}
}
