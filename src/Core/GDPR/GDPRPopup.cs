using Core.Analytics;
using Core.Utils;
using UnityEngine;

namespace Core.GDPR
{
	/// <summary>
	/// The consent prompt: its buttons answer GDPRManager with the index of the one pressed.
	/// </summary>
	public class GDPRPopup : PopupBase
	{
		[SerializeField] private string m_privacyPolicyURL;

		public void OnAgreePressed()
		{
			Dispatcher.SendEvent(Analytics.Events.GDPR_I_AGREE_OK_PRESSED);
			Answer(GDPRManager.BUTTON_AGREE);
		}

		public void OnNoThanksPressed()
		{
			Dispatcher.SendEvent(Analytics.Events.GDPR_NO_THANKS_PRESSED);
			Answer(GDPRManager.BUTTON_NO_THANKS);
		}

		public void OnLinkPressed()
		{
			Dispatcher.SendEvent(Analytics.Events.GDPR_LINK_PRESSED);
			Application.OpenURL(m_privacyPolicyURL);
		}

		private void Answer(int button)
		{
			if (m_callback != null)
			{
				m_callback(button);
			}
			Close();
		}
	}
}
