using Core.Utils;
using Evrario;
using UnityEngine;

namespace Core.Ads
{
	/// <summary>
	/// A full-screen promotion, shown at boot at most once a session, and only once the player has
	/// come back a few times.
	/// </summary>
	public class CrossPromotionInterstitialPopup : PopupBase
	{
		private const string PREFAB_NAME = "Prefabs/PopUps/PopUpCrossPromotion";
		private const string LOCATION_NAME = "boot";
		private const int BOOTS_BEFORE_FIRST = 3;

		private static CrossPromotionLocations s_bootLocation;

		[SerializeField] private CrossPromotionAmbient m_promotion;

		public static void ConfigureCrossPromotionAds(CrossPromotionLocations interstitialLocation, CrossPromotionLocations bootLocation)
		{
			// Only the boot interstitial is shown by the game.
			s_bootLocation = bootLocation;
		}

		public static void TryShowBootPromotionInterstitial()
		{
			if (SaveDataManager.GetBool(BucketCrossPromotion.INTERSTITITAL_SHOWN_THIS_SESSION)
				|| SaveDataManager.GetInt(BucketCrossPromotion.CROSSPROMO_BOOT_COUNTER) < BOOTS_BEFORE_FIRST
				|| !CrossPromotionManager.Instance.CanShowCrossPromotionAtLocation(s_bootLocation))
			{
				return;
			}
			SaveDataManager.SetBool(BucketCrossPromotion.INTERSTITITAL_SHOWN_THIS_SESSION, true);
			SaveDataManager.SetLong(BucketCrossPromotion.INTERSTITITAL_SHOWN_TIMESTAMP, Date.GetEpochTimeMills());
			ShowPopup<CrossPromotionInterstitialPopup>(PREFAB_NAME).m_promotion.Init(s_bootLocation, LOCATION_NAME, null);
		}

		public void OnClosePressed()
		{
			Close();
		}
	}
}
