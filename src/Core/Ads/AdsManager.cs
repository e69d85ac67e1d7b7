/*
 * Connects the game to one ad provider component, added in Init, whose static events report every
 * opened, closed, failed, clicked or rewarded ad back here. An interstitial or rewarded video
 * stores its location and the caller's callback in shared fields, and the provider's later events
 * read those fields, send analytics and hand the result back once. Whether ads are still allowed
 * is read from save data and the product manager each time rather than kept, so a purchase takes
 * effect on the next call. Callers set the interstitial pacing delegate; until they do, every
 * location may show one.
 */
using System;
using Core.Analytics;
using Core.Events;
using Core.Utils;
using Evrario;
using Kanga.Market;
using UnityEngine;
using AnalyticsEvents = Core.Analytics.Events;

namespace Core.Ads
{
	/// <summary>
	/// Drives the ad provider: banners, interstitials paced by the game's delegate, and rewarded
	/// videos the player asks for. Once no-ads is owned, banners and interstitials stop; rewarded
	/// videos stay, since the player asks for them.
	/// </summary>
	public class AdsManager : MonoSingleton<AdsManager>
	{
		// Cast one for one to IronSourceBannerPosition by the provider.
		public enum BannerPosition { TOP = 1, BOTTOM = 2 }

		public enum VideoResult { Finished, Skipped, Failed, FailedNoInternet }

		/// <summary>
		/// Added and initialised in Init; every other method assumes it is set.
		/// </summary>
		AdsProviderBase m_provider;
		/// <summary>
		/// Null until SetCanShowIntersitialAtLocationDelegate runs, which TryToShowInterstitial
		/// treats as allowing every location.
		/// </summary>
		Func<string, bool> m_canShowInterstitialAtLocation;
		/// <summary>
		/// Shared by interstitials and rewarded videos: the last show request sets it, and the
		/// opened, closed and skipped events report it as their location.
		/// </summary>
		string m_location;
		/// <summary>
		/// Set only while an interstitial is showing; FinishInterstitial clears it before calling
		/// it, so a close followed by a failure still calls it once.
		/// </summary>
		Action m_onInterstitialClosed;
		Action<VideoResult> m_onVideoResult;
		/// <summary>
		/// Reset to false when a video starts and set only by the provider's reward event; on close
		/// it decides between Finished and Skipped.
		/// </summary>
		bool m_rewarded;

		protected override void Init()
		{
			// The handlers are subscribed before the provider's Init, so events raised during its
			// start are not missed.
			m_provider = gameObject.AddComponent<AdsProviderIronSource>();
			AdsProviderBase.onInterstitialAdOpenedEvent += InterstitialOpened;
			AdsProviderBase.onInterstitialAdClosedEvent += InterstitialClosed;
			AdsProviderBase.onInterstitialAdShowFailedEvent += InterstitialShowFailed;
			AdsProviderBase.onInterstitialAdClickedEvent += AdClicked;
			AdsProviderBase.onBannerAdClickedEvent += AdClicked;
			AdsProviderBase.onRewardedVideoAdOpenedEvent += RewardedVideoOpened;
			AdsProviderBase.onRewardedVideoAdRewardedEvent += RewardedVideoRewarded;
			AdsProviderBase.onRewardedVideoAdClosedEvent += RewardedVideoClosed;
			AdsProviderBase.onRewardedVideoAdShowFailedEvent += RewardedVideoShowFailed;
			m_provider.Init(gameObject);
		}

		protected override void OnDestroy()
		{
			// The provider's events are static, so without these removals they would keep calling
			// into this destroyed instance.
			base.OnDestroy();
			AdsProviderBase.onInterstitialAdOpenedEvent -= InterstitialOpened;
			AdsProviderBase.onInterstitialAdClosedEvent -= InterstitialClosed;
			AdsProviderBase.onInterstitialAdShowFailedEvent -= InterstitialShowFailed;
			AdsProviderBase.onInterstitialAdClickedEvent -= AdClicked;
			AdsProviderBase.onBannerAdClickedEvent -= AdClicked;
			AdsProviderBase.onRewardedVideoAdOpenedEvent -= RewardedVideoOpened;
			AdsProviderBase.onRewardedVideoAdRewardedEvent -= RewardedVideoRewarded;
			AdsProviderBase.onRewardedVideoAdClosedEvent -= RewardedVideoClosed;
			AdsProviderBase.onRewardedVideoAdShowFailedEvent -= RewardedVideoShowFailed;
		}

		void OnApplicationPause(bool paused)
		{
			m_provider.onApplicationPause(paused);
		}

		public void SetCanShowIntersitialAtLocationDelegate(Func<string, bool> canShowAtLocation)
		{
			m_canShowInterstitialAtLocation = canShowAtLocation;
		}

		public void SetBannerPosition(BannerPosition position)
		{
			m_provider.SetBannerPosition(position);
		}

		public void EnableBannerAds(bool enable)
		{
			// Turning banners off and owning no-ads both take the destroy path, so calling this
			// with true after a purchase removes a banner instead of loading one.
			if (enable && !HasNoAds())
			{
				m_provider.loadBanner();
			}
			else
			{
				m_provider.destroyBanner();
			}
		}

		public void LoadInterstitial()
		{
			if (!HasNoAds())
			{
				m_provider.LoadInterstitial();
			}
		}

		/// <summary>
		/// Returns true when an interstitial is shown; onClosed then runs once it closes or fails.
		/// When false, nothing is shown and onClosed runs at once, as the callers go on in it.
		/// </summary>
		public bool TryToShowInterstitial(string location, Action onClosed)
		{
			// A location the pacing delegate refuses is skipped quietly, with no analytics and no
			// load request.
			if (HasNoAds() || (m_canShowInterstitialAtLocation != null && !m_canShowInterstitialAtLocation(location)))
			{
				onClosed?.Invoke();
				return false;
			}
			// A missing or capped ad is reported and loaded for a later call, but the caller still
			// goes on at once through onClosed.
			if (!m_provider.isInterstitialReady() || m_provider.isInterstitialPlacementCapped(location))
			{
				Dispatcher.SendEvent(AnalyticsEvents.AD_INTERSTITIAL_NOT_LOADED, Params.LOCATION, location);
				m_provider.LoadInterstitial();
				onClosed?.Invoke();
				return false;
			}
			m_location = location;
			m_onInterstitialClosed = onClosed;
			m_provider.showInterstitial(location);
			return true;
		}

		public bool CanShowUserRequestedAd(string location)
		{
			return m_provider.isRewardedVideoAvailable(location);
		}

		public void ShowUserRequestedAd(Action<VideoResult> onResult, string location)
		{
			// Checked before the provider, so an offline device always gets FailedNoInternet, even
			// when a video is cached.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				onResult(VideoResult.FailedNoInternet);
				return;
			}
			// Rewarded videos do not check HasNoAds; they are refused only when the provider has
			// none for this location.
			if (!m_provider.isRewardedVideoAvailable(location))
			{
				onResult(VideoResult.Failed);
				return;
			}
			m_location = location;
			m_onVideoResult = onResult;
			m_rewarded = false;
			m_provider.showRewardedVideo(location);
		}

		/// <summary>
		/// A video ad may turn the device to landscape; the game goes back to portrait on resume.
		/// </summary>
		public void LockScreen()
		{
			Screen.orientation = ScreenOrientation.Portrait;
		}

		public void OnPurchasedNoAds()
		{
			// Saving the flag makes HasNoAds true from now on, even if the product manager has not
			// yet recorded the purchase.
			SaveDataManager.SetBool(BucketAds.HAS_PURCHASED_NO_ADS, true);
			m_provider.destroyBanner();
			AdEvents.SendAdsAvailability(false);
		}

		bool HasNoAds()
		{
			// Either source is enough; the saved flag lets a no-ads purchase take effect before
			// the product manager reports it.
			return SaveDataManager.GetBool(BucketAds.HAS_PURCHASED_NO_ADS) || MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds();
		}

		void CountAdWatched()
		{
			// The lifetime count covers both kinds, as interstitials and rewarded videos both call
			// this when they open.
			SaveDataManager.SetInt(BucketAds.ADS_WATCHED, SaveDataManager.GetInt(BucketAds.ADS_WATCHED, 0) + 1);
			AdEvents.SendAdStartedShow();
			AnalyticUAEvents.TryToSendEventYAdsWatchedInXHours();
		}

		void InterstitialOpened()
		{
			CountAdWatched();
			AnalyticUAEvents.TryToSendEventYInterAdsWatchedInXHours();
			Dispatcher.SendEvent(AnalyticsEvents.AD_INTERSTITIAL_DISPLAYED, Params.LOCATION, m_location);
		}

		void InterstitialClosed(string adUnit)
		{
			Dispatcher.SendEvent(AnalyticsEvents.AD_INTERSTITIAL_CLOSED, Params.LOCATION, m_location);
			FinishInterstitial();
		}

		void InterstitialShowFailed(string error)
		{
			Dispatcher.SendEvent(AnalyticsEvents.AD_INTERSTITIAL_SHOW_FAILED, Params.MESSAGE, error);
			FinishInterstitial();
		}

		void FinishInterstitial()
		{
			Action onClosed = m_onInterstitialClosed;
			m_onInterstitialClosed = null;
			// Reloads right away so the next interstitial is ready; LoadInterstitial itself skips
			// this once no-ads is owned.
			LoadInterstitial();
			if (onClosed != null)
			{
				onClosed();
			}
		}

		void AdClicked()
		{
			AnalyticUAEvents.TryToSendEventYAdsClickedInXHours();
		}

		void RewardedVideoOpened()
		{
			CountAdWatched();
			AnalyticUAEvents.TryToSendEventYRewardAdsWatchedInXHours();
			Dispatcher.SendEvent(AnalyticsEvents.AD_REWARD_DISPLAYED, Params.LOCATION, m_location);
		}

		void RewardedVideoRewarded(AdPlacement placement)
		{
			m_rewarded = true;
			// Its analytics use the placement's own name, not m_location.
			Dispatcher.SendEvent(AnalyticsEvents.AD_REWARD_REWARDED, new Dispatcher.Param(Params.LOCATION, placement.placementName), new Dispatcher.Param(Params.NAME, placement.rewardName), new Dispatcher.Param(Params.AMOUNT, placement.rewardAmount));
		}

		void RewardedVideoClosed()
		{
			// A video closed after its reward event counts as finished; closed without one, it
			// counts as skipped.
			Dispatcher.SendEvent(m_rewarded ? AnalyticsEvents.AD_REWARD_CLOSED : AnalyticsEvents.AD_REWARD_SKIPPED, Params.LOCATION, m_location);
			AdEvents.SendRewardAdShown();
			FinishVideo(m_rewarded ? VideoResult.Finished : VideoResult.Skipped);
		}

		void RewardedVideoShowFailed(int errorCode, string error)
		{
			Dispatcher.SendEvent(AnalyticsEvents.AD_REWARD_FAILED, Params.MESSAGE, errorCode + " : " + error);
			FinishVideo(VideoResult.Failed);
		}

		void FinishVideo(VideoResult result)
		{
			// Cleared before the call, so a second close or failure event for the same video gives
			// no second result.
			Action<VideoResult> onResult = m_onVideoResult;
			m_onVideoResult = null;
			if (onResult != null)
			{
				onResult(result);
			}
		}
	}
}
