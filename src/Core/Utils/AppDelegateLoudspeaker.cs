using System;
using UnityEngine.iOS;

namespace Core.Utils
{
	/// <summary>
	/// Passes on what the app delegate hears: the push token once registered, remote notifications
	/// and opened URLs.
	/// </summary>
	public class AppDelegateLoudspeaker : MonoSingleton<AppDelegateLoudspeaker>
	{
		public static event Action<string> RegisteredForRemoteNotifications;
		public static event Action<string> ReceivedRemoteNotification;
		public static event Action<string> OpenURL;

		private bool m_ready;
		private bool m_tokenSent;

		protected override void Init()
		{
		}

		/// <summary>
		/// Called once the listeners are in place: only then is the push registration asked for,
		/// so the token is not announced to nobody.
		/// </summary>
		public void SetReadyForMessages()
		{
			m_ready = true;
			NotificationServices.RegisterForNotifications(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound);
		}

		protected override void Update()
		{
			base.Update();
			if (!m_ready || m_tokenSent)
			{
				return;
			}
			byte[] token = NotificationServices.deviceToken;
			if (token != null && RegisteredForRemoteNotifications != null)
			{
				m_tokenSent = true;
				RegisteredForRemoteNotifications(Convert.ToHexStringLower(token));
			}
		}
	}
}
