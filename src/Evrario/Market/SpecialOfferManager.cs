/*
 * Loads the server's special offers at start and replaces its list with each answer, cached or
 * fresh. TryShowSpecialOfferAtLocation goes through them in list order and opens a popup for the
 * first that names the location, has an unowned product in the store and passes MayShowAgain. The
 * repeat check reads save data that it never writes: a time shared by all offers, then the count,
 * time, boots and sessions recorded for each offer.
 */
using System;
using System.Collections.Generic;
using Core.Ads;
using Core.Analytics;
using Core.Utils;
using KangaObjects;

namespace Evrario.Market
{
	/// <summary>
	/// Shows the server's special offers at the game's locations. An offer shows while its product
	/// is in the store and not owned, and its repeat rules allow it; SpecialOfferPopup records each
	/// showing under the keys read here.
	/// </summary>
	public class SpecialOfferManager : MonoSingleton<SpecialOfferManager>
	{
		private List<ProductSpecialOffer> m_offers = new List<ProductSpecialOffer>();

		protected override void Init()
		{
			ServerObjectFactory.RegisterType<ProductSpecialOffer>("product_special_offer");
			CacheSearchCriteria search = new CacheSearchCriteria() { type = typeof(ProductSpecialOffer), includeInServerResponse = false };
			// Errors have no handler; the cached and the fresh answer go to the same method.
			new KangaRequests.BaseOptions().Queue("GET", "economy/special-offers", search, null, null, OffersReceived, OffersReceived);
		}

		private void OffersReceived(ResponseObjectHandler response)
		{
			m_offers.Clear();
			for (int i = 0; i < response.GetNumHits(); i++)
			{
				m_offers.Add(response.GetHitFromIndex<ProductSpecialOffer>(i));
			}
		}

		/// <summary>
		/// force skips the repeat rules. Returns whether an offer was shown.
		/// </summary>
		public bool TryShowSpecialOfferAtLocation(string location, bool force)
		{
			foreach (ProductSpecialOffer offer in m_offers)
			{
				Product product = MonoSingleton<Kanga.Market.ProductManager>.Instance.GetProductFromProductCode(offer.productCode);
				// Offers without locations are never shown, and an offer whose product code the
				// product manager does not know is skipped.
				if (offer.locations != null && Array.IndexOf(offer.locations, location) >= 0
					&& product != null && !product.owned && (force || MayShowAgain(offer)))
				{
					// Only the first offer that qualifies opens; the rest wait for a later call.
					PopupBase.ShowPopup<SpecialOfferPopup>(SpecialOfferPopup.PREFAB_NAME, OfferClosed).Initialise(offer, null);
					return true;
				}
			}
			return false;
		}

		private void OfferClosed(int buttonId)
		{
			// Buying from the offer's main button may have bought no-ads, so the ad manager is
			// told to save it and drop the banner.
			if (buttonId == ButtonID.CTA_BUTTON && MonoSingleton<Kanga.Market.ProductManager>.Instance.HasPurchasedNoAds())
			{
				MonoSingleton<AdsManager>.Instance.OnPurchasedNoAds();
			}
		}

		private static bool MayShowAgain(ProductSpecialOffer offer)
		{
			long now = Date.GetEpochTimeMills();
			// The wait since any offer was last shown is compared in milliseconds and applies to
			// every offer, before its own rules.
			if (now - SaveDataManager.GetLong("last_offer_time", 0) < offer.cooldownSinceLastOffer)
			{
				return false;
			}
			int shown = SaveDataManager.GetInt("repeat_shown_count", offer.objectID, 0);
			// An offer never shown passes its own rules at once.
			if (shown == 0)
			{
				return true;
			}
			UseStatsManager stats = MonoSingleton<UseStatsManager>.Instance;
			// A max count of 0 means no limit. Every other cooldown must also have passed: for
			// example with repeatCooldownBoots 3, boots at the last showing 5 and 7 boots now, the
			// boot rule fails until boot 8.
			return (offer.repeatMaxCount == 0 || shown < offer.repeatMaxCount)
				&& now - SaveDataManager.GetLong("repeat_cooldown_last_shown_time", offer.objectID, 0) >= offer.repeatCooldownTime
				&& stats.GetNumberOfBoots() - SaveDataManager.GetInt("repeat_cooldown_boots_at_last_shown", offer.objectID, 0) >= offer.repeatCooldownBoots
				&& stats.GetNumberOfSessions() - SaveDataManager.GetInt("repeat_cooldown_sessions_at_last_shown", offer.objectID, 0) >= offer.repeatCooldownSessions;
		}
	}
}
