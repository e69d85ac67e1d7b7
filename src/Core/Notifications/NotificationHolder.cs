/*
 * When the object wakes, puts a copy of the widget prefab under it and hands that copy the
 * serialized notifications and the clear-instantly flag.
 */
using Core.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Notifications
{
	public class NotificationHolder : BaseBehaviour
	{
		[System.Serializable]
		public struct LocationFlag
		{
			public Notification notification;
			public string displayTextKey;
		}
		public const string PREFAB_NAME = "NotificationWidget";

		[SerializeField]
		private Notification[] m_notifications;
		[SerializeField]
		private NotificationWidget m_notificationWidget;
		[SerializeField]
		private bool m_clearIstantly;

		protected override void Awake()
		{
			base.Awake();

			// Passing false keeps the prefab's local placement relative to this transform.
			var nWidget = Instantiate(m_notificationWidget, transform, false);
			nWidget.Configure(m_notifications, m_clearIstantly);
		}
	}
}
