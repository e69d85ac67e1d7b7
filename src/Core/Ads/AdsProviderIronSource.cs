/*
 * Implements the ad provider on the IronSource Unity SDK. Init attaches IronSourceEvents to the
 * given GameObject and initializes the SDK for rewarded video, interstitial and banner units.
 * OnEnable and OnDisable attach and detach private handlers on the SDK's static events. Each
 * handler converts SDK arguments such as IronSourceError and IronSourcePlacement into strings,
 * ints or AdPlacement and calls the base callback, which raises the shared static events. Banner
 * size and position live in two fields read by loadBanner, so SetBannerPosition must be called
 * before loading.
 */
using UnityEngine;

namespace Core.Ads
{
	public class AdsProviderIronSource : AdsProviderBase
	{
		#region Overridden Functions

		/// <summary>
		/// The IronSourceEvents component is added before the SDK is initialized, so it is already
		/// on parentObject when init runs.
		/// </summary>
		public override void Init(GameObject parentObject)
		{
			parentObject.AddComponent<IronSourceEvents>();

			IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY", IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.BANNER);
		}

		/// <summary>
		/// Handlers are added with +=. If OnEnable runs twice without OnDisable in between, each
		/// SDK event holds the handler twice and the base callbacks fire twice per SDK event.
		/// </summary>
		public override void OnEnable()
		{
			//Add Interstitial Events
			IronSourceEvents.onInterstitialAdReadyEvent += InterstitialReadyEvent;
			IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialLoadFailedEvent;
			IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialShowSuccessEvent;
			IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialShowFailEvent;
			IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
			IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
			IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;

			//Add Banner Events
			IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
			IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
			IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
			IronSourceEvents.onBannerAdScreenPresentedEvent += BannerAdScreenPresentedEvent;
			IronSourceEvents.onBannerAdScreenDismissedEvent += BannerAdScreenDismissedEvent;
			IronSourceEvents.onBannerAdLeftApplicationEvent += BannerAdLeftApplicationEvent;

			//Add Rewarded Video Events
			IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
			IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
			IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
			IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoStartEvent;
			IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoEndEvent;
			IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
			IronSourceEvents.onRewardedVideoAdClickedEvent += RewardedVideoClickedEvent;
		}

		/// <summary>
		/// Each -= removes one occurrence of a handler added in OnEnable. The rewarded handlers are
		/// removed in a different order than they were added, which makes no difference because
		/// each removal is independent.
		/// </summary>
		public override void OnDisable()
		{
			//Remove Interstitial Events
			IronSourceEvents.onInterstitialAdReadyEvent -= InterstitialReadyEvent;
			IronSourceEvents.onInterstitialAdLoadFailedEvent -= InterstitialLoadFailedEvent;
			IronSourceEvents.onInterstitialAdShowSucceededEvent -= InterstitialShowSuccessEvent;
			IronSourceEvents.onInterstitialAdShowFailedEvent -= InterstitialShowFailEvent;
			IronSourceEvents.onInterstitialAdClickedEvent -= InterstitialAdClickedEvent;
			IronSourceEvents.onInterstitialAdOpenedEvent -= InterstitialAdOpenedEvent;
			IronSourceEvents.onInterstitialAdClosedEvent -= InterstitialAdClosedEvent;

			//Remove Banner Events
			IronSourceEvents.onBannerAdLoadedEvent -= BannerAdLoadedEvent;
			IronSourceEvents.onBannerAdLoadFailedEvent -= BannerAdLoadFailedEvent;
			IronSourceEvents.onBannerAdClickedEvent -= BannerAdClickedEvent;
			IronSourceEvents.onBannerAdScreenPresentedEvent -= BannerAdScreenPresentedEvent;
			IronSourceEvents.onBannerAdScreenDismissedEvent -= BannerAdScreenDismissedEvent;
			IronSourceEvents.onBannerAdLeftApplicationEvent -= BannerAdLeftApplicationEvent;

			//Remove Rewarded Video Events
			IronSourceEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
			IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
			IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= RewardedVideoAvailabilityChangedEvent;
			IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
			IronSourceEvents.onRewardedVideoAdStartedEvent -= RewardedVideoStartEvent;
			IronSourceEvents.onRewardedVideoAdEndedEvent -= RewardedVideoEndEvent;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent -= RewardedVideoAdShowFailedEvent;
			IronSourceEvents.onRewardedVideoAdClickedEvent -= RewardedVideoClickedEvent;
		}

		/// <summary>
		/// A load is requested only when no interstitial is ready, so calling this while one is
		/// ready does nothing.
		/// </summary>
		public override void LoadInterstitial()
		{
			if (!IronSource.Agent.isInterstitialReady())
			{
				IronSource.Agent.loadInterstitial();
			}
		}

		public override bool isInterstitialReady()
		{
			return IronSource.Agent.isInterstitialReady();
		}

		/// <summary>
		/// When nothing is ready, this only starts a load and shows nothing. The caller has to call
		/// again after the ready event: the first call loads, and a second call after
		/// onInterstitialAdReadyEvent shows the ad at location.
		/// </summary>
		public override void showInterstitial(string location)
		{
			if (!IronSource.Agent.isInterstitialReady())
			{
				IronSource.Agent.loadInterstitial();
			}
			else
			{
				IronSource.Agent.showInterstitial(location);
			}
		}

		public override bool isInterstitialPlacementCapped(string location)
		{
			return IronSource.Agent.isInterstitialPlacementCapped(location);
		}

		/// <summary>
		/// A null or empty location skips the placement cap check and only asks the SDK whether a
		/// video is available. Otherwise the placement must also be uncapped: a capped placement
		/// returns false even when a video is loaded.
		/// </summary>
		public override bool isRewardedVideoAvailable(string location)
		{
			return ((string.IsNullOrEmpty(location) || !IronSource.Agent.isRewardedVideoPlacementCapped(location)) && IronSource.Agent.isRewardedVideoAvailable());
		}

		public override void showRewardedVideo(string location)
		{
			IronSource.Agent.showRewardedVideo(location);
		}

		public override void onApplicationPause(bool isPaused)
		{
			IronSource.Agent.onApplicationPause(isPaused);
		}

		/// <summary>
		/// The explicit enum cast reuses the numeric value of pos, so AdsManager.BannerPosition
		/// values must line up with IronSourceBannerPosition. The value is only stored here and
		/// applied on the next loadBanner.
		/// </summary>
		public override void SetBannerPosition(AdsManager.BannerPosition pos)
		{
			m_bannerPosition = (IronSourceBannerPosition)pos;
		}

		public override void SetConsent(bool consented)
		{
			IronSource.Agent.setConsent(consented);
		}

		/// <summary>
		/// Uses the stored size and position, which default to BANNER and TOP.
		/// </summary>
		public override void loadBanner()
		{
			IronSource.Agent.loadBanner(m_bannerSize, m_bannerPosition);
		}

		public override void destroyBanner()
		{
			IronSource.Agent.destroyBanner();
		}
		#endregion

		#region Callbacks Functions
		/// <summary>
		/// Each handler below adapts one SDK callback signature to the matching base callback, and
		/// the base callback raises the shared static event.
		/// </summary>
		void InterstitialReadyEvent() { onInterstitialAdReady(); }

		/// <summary>
		/// Only the description is kept; the error code is dropped for load failures.
		/// </summary>
		void InterstitialLoadFailedEvent(IronSourceError error) { onInterstitialAdLoadFailed(error.getDescription()); }

		void InterstitialShowSuccessEvent() { onInterstitialAdShowSucceeded(); }

		/// <summary>
		/// The code and description are joined into one string; for example, code 7 with
		/// description "x" becomes "7 : x".
		/// </summary>
		void InterstitialShowFailEvent(IronSourceError error) { onInterstitialAdShowFailed(error.getErrorCode() + " : " + error.getDescription()); }

		void InterstitialAdClickedEvent() { onInterstitialAdClicked(); }

		void InterstitialAdOpenedEvent() { onInterstitialAdOpened(); }

		/// <summary>
		/// The SDK closed callback here takes no argument, so string.Empty is passed as adUnit.
		/// </summary>
		void InterstitialAdClosedEvent() { onInterstitialAdClosed(string.Empty); }

		void BannerAdLoadedEvent() { onBannerAdLoaded(); }

		void BannerAdLoadFailedEvent(IronSourceError error) { onBannerAdLoadFailed(error.getDescription()); }

		void BannerAdClickedEvent() { onBannerAdClicked(); }

		void BannerAdScreenPresentedEvent() { onBannerAdScreenPresented(); }

		void BannerAdScreenDismissedEvent() { onBannerAdScreenDismissed(); }

		void BannerAdLeftApplicationEvent() { onBannerAdLeftApplication(); }

		void RewardedVideoAdOpenedEvent() { onRewardedVideoAdOpened(); }

		void RewardedVideoAdClosedEvent() { onRewardedVideoAdClosed(); }

		void RewardedVideoStartEvent() { onRewardedVideoAdStarted(); }

		void RewardedVideoEndEvent() { onRewardedVideoAdEnded(); }

		/// <summary>
		/// Copies the placement name, reward name and reward amount into an AdPlacement, so base
		/// handlers never see IronSourcePlacement.
		/// </summary>
		void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
		{
			AdPlacement adPlacement = new AdPlacement(placement.getPlacementName(), placement.getRewardName(), placement.getRewardAmount());
			onRewardedVideoAdRewarded(adPlacement);
		}

		/// <summary>
		/// The code and description stay separate, unlike the single string built for interstitial
		/// show failures.
		/// </summary>
		void RewardedVideoAdShowFailedEvent(IronSourceError error) { onRewardedVideoAdShowFailed(error.getErrorCode(), error.getDescription()); }

		void RewardedVideoAvailabilityChangedEvent(bool available) { onRewardedVideoAvailabilityChanged(available); }

		/// <summary>
		/// Uses the same placement conversion as the rewarded handler, so handlers receive
		/// identical AdPlacement fields for clicks and rewards.
		/// </summary>
		void RewardedVideoClickedEvent(IronSourcePlacement placement)
		{
			AdPlacement adPlacement = new AdPlacement(placement.getPlacementName(), placement.getRewardName(), placement.getRewardAmount());
			onRewardedVideoAdClicked(adPlacement);
		}
		#endregion

		/// <summary>
		/// Size is fixed here, since nothing in this class changes it. Position changes only
		/// through SetBannerPosition, and loadBanner reads both fields.
		/// </summary>
		IronSourceBannerSize m_bannerSize = IronSourceBannerSize.BANNER;
		IronSourceBannerPosition m_bannerPosition = IronSourceBannerPosition.TOP;
	}
}
