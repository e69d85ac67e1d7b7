using System;
using Core.Ads;
using Core.XP;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// Offers a rewarded video that doubles the XP just given: a finished video gives that XP once
	/// more, and the button goes away.
	/// </summary>
	public class DoubleXPButton : MonoBehaviour
	{
		private const string DOUBLE_XP_AD = "double_xp";

		private int m_xp;
		private Action m_onAccepted;

		public void Config(int xp, Action onAccepted)
		{
			m_xp = xp;
			m_onAccepted = onAccepted;
			gameObject.SetActive(xp > 0 && AdsManager.Instance.CanShowUserRequestedAd(DOUBLE_XP_AD));
		}

		public void OnPressed()
		{
			AdsManager.Instance.ShowUserRequestedAd(OnVideoResult, DOUBLE_XP_AD);
		}

		private void OnVideoResult(AdsManager.VideoResult result)
		{
			if (result == AdsManager.VideoResult.Finished)
			{
				XPManager.Instance.GiveXP(m_xp);
				gameObject.SetActive(false);
				m_onAccepted();
			}
		}
	}
}
