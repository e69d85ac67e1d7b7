using Core.Analytics;
using Core.Utils;
using KangaServer;

namespace Core.GDPR
{
	/// <summary>
	/// Asks once per consent version whether the player agrees to data processing, keeps the answer
	/// in BucketGDPR, sends it to the server and lets the trackers that wait for it start.
	/// </summary>
	public class GDPRManager : MonoSingleton<GDPRManager>
	{
		public const int BUTTON_AGREE = 0;
		public const int BUTTON_NO_THANKS = 1;

		private GDPRData m_data;
		private GDPRServer m_server;

		protected override void Init()
		{
			m_server = new GDPRServer();
		}

		public void SetGDPRData(GDPRData data)
		{
			m_data = data;
		}

		public bool HasAnsweredGDPR()
		{
			return SaveDataManager.GetInt(BucketGDPR.AGREED, m_data.version, -1) != -1;
		}

		public void CheckGPDR()
		{
			if (HasAnsweredGDPR())
			{
				return;
			}
			Dispatcher.SendEvent(Analytics.Events.GDPR_POPUP_SHOWN, Params.VERSION, m_data.version);
			PopupBase.ShowPopup<GDPRPopup>(m_data.popupPrefab, OnAnswered);
		}

		private void OnAnswered(int button)
		{
			bool agreed = button == BUTTON_AGREE;
			long time = Date.GetEpochTimeMills();
			SaveDataManager.SetInt(BucketGDPR.AGREED, m_data.version, agreed ? 1 : 0);
			SaveDataManager.SetLong(BucketGDPR.TIME_AGREED, m_data.version, time);
			m_server.UpdateGDPRAgreed(m_data.version, agreed, time);
			AppsFlyerSetup.Instance.InitialiseAppsFlyer();
		}
	}
}
