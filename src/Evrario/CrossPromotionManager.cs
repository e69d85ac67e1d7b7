/*
 * Registers the promotion type, asks the server for the promotions and replaces its list whenever
 * an answer arrives, whether from the cache or the network. Each location's promotions are those
 * naming it, and the one it shows is kept per location in save data as an index and the day it was
 * last picked. Init also counts every boot and clears the flag for this session's interstitial,
 * both in save data.
 */
using System;
using System.Collections.Generic;
using Core.Ads;
using Core.Utils;
using KangaRequests;

namespace Evrario
{
	/// <summary>
	/// Knows the promotions the server lists and which one each location shows: a location's
	/// promotions take turns, one a day. Counts the boots the interstitial waits for.
	/// </summary>
	public class CrossPromotionManager : MonoSingleton<CrossPromotionManager>
	{
		/// <summary>
		/// Milliseconds in a day, used to turn epoch time into a day number.
		/// </summary>
		private const long DAY_MS = 24L * 60 * 60 * 1000;

		private List<CrossPromotion> m_promotions = new List<CrossPromotion>();

		protected override void Init()
		{
			// Counted once per start, as Init runs once for the singleton.
			SaveDataManager.SetInt(BucketCrossPromotion.CROSSPROMO_BOOT_COUNTER, SaveDataManager.GetInt(BucketCrossPromotion.CROSSPROMO_BOOT_COUNTER) + 1);
			SaveDataManager.SetBool(BucketCrossPromotion.INTERSTITITAL_SHOWN_THIS_SESSION, false);
			RequestPromotions();
		}

		public bool CanShowCrossPromotionAtLocation(CrossPromotionLocations location)
		{
			// This runs GetPromotion, so a check also records today's pick.
			return GetPromotion(location) != null;
		}

		public CrossPromotion GetPromotion(CrossPromotionLocations location)
		{
			string name = location.ToString();
			List<CrossPromotion> candidates = m_promotions.FindAll(p => p.locations != null && Array.IndexOf(p.locations, name) >= 0);
			if (candidates.Count == 0)
			{
				return null;
			}

			// Days since the Unix epoch in UTC, so the turn changes at UTC midnight.
			int today = (int)(Date.GetEpochTimeMills() / DAY_MS);
			int index = SaveDataManager.GetInt(BucketCrossPromotion.PROMOTION_INDEX, name, 0);
			// The default is today, so a first call leaves the index at 0 and only a later day
			// moves it on.
			if (SaveDataManager.GetInt(BucketCrossPromotion.PROMOTION_DAY, name, today) != today)
			{
				index++;
			}
			// Keeps the index in range if the list has shrunk. Example: with 3 candidates, days
			// pick 0, 1, 2, 0; several calls on one day keep the same one.
			index %= candidates.Count;
			SaveDataManager.SetInt(BucketCrossPromotion.PROMOTION_DAY, name, today);
			SaveDataManager.SetInt(BucketCrossPromotion.PROMOTION_INDEX, name, index);
			return candidates[index];
		}

		private void RequestPromotions()
		{
			ServerObjectFactory.RegisterType<CrossPromotion>("cross_promotion");
			// Errors are ignored; the same handler takes both the cached and the fresh answer, so
			// a fresh answer replaces the cached list.
			new BaseOptions().Queue("GET", "cross-promotions", new CacheSearchCriteria() { type = typeof(CrossPromotion), includeInServerResponse = false }, null, error => { }, PromotionsReceived, PromotionsReceived);
		}

		private void PromotionsReceived(ResponseObjectHandler response)
		{
			// Cleared first, so each answer replaces the list rather than adding to it.
			m_promotions.Clear();
			for (int i = 0; i < response.GetNumHits(); i++)
			{
				m_promotions.Add(response.GetHitFromIndex<CrossPromotion>(i));
			}
		}
	}
}
