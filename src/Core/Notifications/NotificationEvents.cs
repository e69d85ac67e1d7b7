/*
 * Three static events whose senders check for listeners first, so sending with no subscribers does
 * nothing.
 */
using System;

namespace Core.Notifications
{
	/// <summary>
	/// Badge traffic between NotificationRefresher and the widgets that show the badges.
	/// </summary>
	public static class NotificationEvents
	{
		/// <summary>
		/// Arguments are passed in order: the item first, then the location.
		/// </summary>
		public static event Action<string, string> AddLocalNotification;
		public static event Action<string> ClearNotificationsLocation;
		public static event Action RefreshingNotifications;

		public static void SendAddLocalNotificationEvent(string item, string location)
		{
			if (AddLocalNotification != null)
			{
				AddLocalNotification(item, location);
			}
		}

		public static void SendClearNotificationsLocationDelegateEvent(string location)
		{
			if (ClearNotificationsLocation != null)
			{
				ClearNotificationsLocation(location);
			}
		}

		public static void RefreshingNotificationsEvent()
		{
			if (RefreshingNotifications != null)
			{
				RefreshingNotifications();
			}
		}
	}
}
