using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

namespace Core.Notifications
{
	/// <summary>
	/// Shows its badge (its children) while any watched notification is pending. A notification with no item
	/// watches its whole location. A widget that clears instantly sits where the news is seen, so
	/// it marks its notifications read instead of showing them.
	/// </summary>
	public class NotificationWidget : MonoBehaviour
	{
		private Notification[] m_watched = new Notification[0];
		private readonly Dictionary<string, string> m_pending = new Dictionary<string, string>();

		public void Configure(Notification[] notifications, bool clearInstantly)
		{
			m_watched = notifications;
			Unsubscribe();
			NotificationEvents.AddLocalNotification += HandleAdd;
			NotificationEvents.ClearNotificationsLocation += HandleClearLocation;
			NotificationEvents.RefreshingNotifications += HandleRefreshing;

			if (clearInstantly)
			{
				NotificationRefresher.Instance.SetNotificationsRead(notifications);
			}
			NotificationRefresher.Instance.RefreshLocalNotifications();
		}

		private void OnDestroy()
		{
			Unsubscribe();
		}

		private void Unsubscribe()
		{
			NotificationEvents.AddLocalNotification -= HandleAdd;
			NotificationEvents.ClearNotificationsLocation -= HandleClearLocation;
			NotificationEvents.RefreshingNotifications -= HandleRefreshing;
		}

		private void HandleAdd(string item, string location)
		{
			foreach (Notification watched in m_watched)
			{
				if (watched.location == location && (string.IsNullOrEmpty(watched.item) || watched.item == item))
				{
					m_pending[item] = location;
				}
			}
			Show();
		}

		private void HandleClearLocation(string location)
		{
			List<string> items = new List<string>();
			foreach (KeyValuePair<string, string> pair in m_pending)
			{
				if (pair.Value == location)
				{
					items.Add(pair.Key);
				}
			}
			foreach (string item in items)
			{
				m_pending.Remove(item);
			}
			Show();
		}

		private void HandleRefreshing()
		{
			m_pending.Clear();
			Show();
		}

		private void Show()
		{
			foreach (Transform badge in transform)
			{
				badge.gameObject.SetActive(m_pending.Count > 0);
			}
		}
	}
}
