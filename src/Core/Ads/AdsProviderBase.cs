/*
 * Provides a MonoBehaviour base for ad providers: one static event per interstitial, banner and
 * rewarded video callback, plus virtual ad operations that subclasses override with a real ad SDK.
 * A subclass receives SDK callbacks and converts their arguments to strings, ints, bools or
 * AdPlacement values. It then calls the public on... methods here, and each raises its matching
 * protected static event. Because every event is static, handlers are shared by all provider
 * instances. Subscribing through a public event stores a handler only while none is stored. The
 * base operations do nothing, report interstitials ready and placements uncapped, and report
 * rewarded video available.
 */
using System;
using UnityEngine;


namespace Core.Ads
{
    /// <summary>
    /// As a MonoBehaviour, a provider is a component on a GameObject. Unity calls its OnEnable and
    /// OnDisable methods when the component is enabled or disabled, which is where subclasses
    /// attach and detach SDK callbacks.
    /// </summary>
    public class AdsProviderBase : MonoBehaviour
    {
        /// <summary>
        /// The add accessor stores value only when no handler is stored yet, so a second subscriber
        /// is ignored without an error. For example, adding A and then B leaves only A, and B never
        /// runs. Every public event below repeats this guard with its own backing event.
        /// </summary>
        public static event Action onInterstitialAdReadyEvent
        {
            add
            {
                if (_onInterstitialAdReadyEvent == null)
                {
                    _onInterstitialAdReadyEvent += value;
                }
            }
            // The remove accessor clears the handler only when value equals the stored delegate
            // (same method and target). Removing B while A is stored leaves A in place, so A must
            // unsubscribe before another handler can take the slot.
            remove
            {
                if (_onInterstitialAdReadyEvent == value)
                {
                    _onInterstitialAdReadyEvent -= value;
                }
            }
        }

        /// <summary>
        /// The public accessors fill this backing event and the callback methods raise it. Because
        /// it is protected, subclasses can raise it or subscribe to it directly, without the
        /// one-handler check.
        /// </summary>
        protected static event Action _onInterstitialAdReadyEvent;

        /// <summary>
        /// The string is the load failure text chosen by the subclass; the IronSource provider
        /// passes the SDK error description.
        /// </summary>
        public static event Action<string> onInterstitialAdLoadFailedEvent
        {
            add
            {
                if (_onInterstitialAdLoadFailedEvent == null)
                {
                    _onInterstitialAdLoadFailedEvent += value;
                }
            }
            remove
            {
                if (_onInterstitialAdLoadFailedEvent == value)
                {
                    _onInterstitialAdLoadFailedEvent -= value;
                }
            }
        }

        protected static event Action<string> _onInterstitialAdLoadFailedEvent;

        public static event Action onInterstitialAdShowSucceededEvent
        {
            add
            {
                if (_onInterstitialAdShowSucceededEvent == null)
                {
                    _onInterstitialAdShowSucceededEvent += value;
                }
            }
            remove
            {
                if (_onInterstitialAdShowSucceededEvent == value)
                {
                    _onInterstitialAdShowSucceededEvent -= value;
                }
            }
        }

        protected static event Action _onInterstitialAdShowSucceededEvent;

        /// <summary>
        /// A show failure arrives as a single string. The IronSource provider builds it from the
        /// error code, then " : ", then the description.
        /// </summary>
        public static event Action<string> onInterstitialAdShowFailedEvent
        {
            add
            {
                if (_onInterstitialAdShowFailedEvent == null)
                {
                    _onInterstitialAdShowFailedEvent += value;
                }
            }
            remove
            {
                if (_onInterstitialAdShowFailedEvent == value)
                {
                    _onInterstitialAdShowFailedEvent -= value;
                }
            }
        }

        protected static event Action<string> _onInterstitialAdShowFailedEvent;

        public static event Action onInterstitialAdClickedEvent
        {
            add
            {
                if (_onInterstitialAdClickedEvent == null)
                {
                    _onInterstitialAdClickedEvent += value;
                }
            }
            remove
            {
                if (_onInterstitialAdClickedEvent == value)
                {
                    _onInterstitialAdClickedEvent -= value;
                }
            }
        }

        protected static event Action _onInterstitialAdClickedEvent;

        public static event Action onInterstitialAdOpenedEvent
        {
            add
            {
                if (_onInterstitialAdOpenedEvent == null)
                {
                    _onInterstitialAdOpenedEvent += value;
                }
            }
            remove
            {
                if (_onInterstitialAdOpenedEvent == value)
                {
                    _onInterstitialAdOpenedEvent -= value;
                }
            }
        }

        protected static event Action _onInterstitialAdOpenedEvent;

        /// <summary>
        /// The IronSource provider's closed callback has no ad unit to forward, so it passes
        /// string.Empty, and handlers get nothing useful from this argument there.
        /// </summary>
        public static event Action<string> onInterstitialAdClosedEvent
        {
            add
            {
                if (_onInterstitialAdClosedEvent == null)
                {
                    _onInterstitialAdClosedEvent += value;
                }
            }
            remove
            {
                if (_onInterstitialAdClosedEvent == value)
                {
                    _onInterstitialAdClosedEvent -= value;
                }
            }
        }

        protected static event Action<string> _onInterstitialAdClosedEvent;

        /// <summary>
        /// The banner events follow the interstitial pattern. Only the load failure carries a
        /// payload, which is the failure description.
        /// </summary>
        public static event Action onBannerAdLoadedEvent
        {
            add
            {
                if (_onBannerAdLoadedEvent == null)
                {
                    _onBannerAdLoadedEvent += value;
                }
            }
            remove
            {
                if (_onBannerAdLoadedEvent == value)
                {
                    _onBannerAdLoadedEvent -= value;
                }
            }
        }

        protected static event Action _onBannerAdLoadedEvent;

        public static event Action<string> onBannerAdLoadFailedEvent
        {
            add
            {
                if (_onBannerAdLoadFailedEvent == null)
                {
                    _onBannerAdLoadFailedEvent += value;
                }
            }
            remove
            {
                if (_onBannerAdLoadFailedEvent == value)
                {
                    _onBannerAdLoadFailedEvent -= value;
                }
            }
        }

        protected static event Action<string> _onBannerAdLoadFailedEvent;

        public static event Action onBannerAdClickedEvent
        {
            add
            {
                if (_onBannerAdClickedEvent == null)
                {
                    _onBannerAdClickedEvent += value;
                }
            }
            remove
            {
                if (_onBannerAdClickedEvent == value)
                {
                    _onBannerAdClickedEvent -= value;
                }
            }
        }

        protected static event Action _onBannerAdClickedEvent;

        public static event Action onBannerAdScreenPresentedEvent
        {
            add
            {
                if (_onBannerAdScreenPresentedEvent == null)
                {
                    _onBannerAdScreenPresentedEvent += value;
                }
            }
            remove
            {
                if (_onBannerAdScreenPresentedEvent == value)
                {
                    _onBannerAdScreenPresentedEvent -= value;
                }
            }
        }

        protected static event Action _onBannerAdScreenPresentedEvent;

        public static event Action onBannerAdScreenDismissedEvent
        {
            add
            {
                if (_onBannerAdScreenDismissedEvent == null)
                {
                    _onBannerAdScreenDismissedEvent += value;
                }
            }
            remove
            {
                if (_onBannerAdScreenDismissedEvent == value)
                {
                    _onBannerAdScreenDismissedEvent -= value;
                }
            }
        }

        protected static event Action _onBannerAdScreenDismissedEvent;

        public static event Action onBannerAdLeftApplicationEvent
        {
            add
            {
                if (_onBannerAdLeftApplicationEvent == null)
                {
                    _onBannerAdLeftApplicationEvent += value;
                }
            }
            remove
            {
                if (_onBannerAdLeftApplicationEvent == value)
                {
                    _onBannerAdLeftApplicationEvent -= value;
                }
            }
        }

        protected static event Action _onBannerAdLeftApplicationEvent;

        public static event Action onRewardedVideoAdOpenedEvent
        {
            add
            {
                if (_onRewardedVideoAdOpenedEvent == null)
                {
                    _onRewardedVideoAdOpenedEvent += value;
                }
            }
            remove
            {
                if (_onRewardedVideoAdOpenedEvent == value)
                {
                    _onRewardedVideoAdOpenedEvent -= value;
                }
            }
        }

        protected static event Action _onRewardedVideoAdOpenedEvent;

        /// <summary>
        /// The payload is an AdPlacement built from the SDK placement name, reward name and reward
        /// amount, so handlers can grant a reward without touching SDK types.
        /// </summary>
        public static event Action<AdPlacement> onRewardedVideoAdRewardedEvent
        {
            add
            {
                if (_onRewardedVideoAdRewardedEvent == null)
                {
                    _onRewardedVideoAdRewardedEvent += value;
                }
            }
            remove
            {
                if (_onRewardedVideoAdRewardedEvent == value)
                {
                    _onRewardedVideoAdRewardedEvent -= value;
                }
            }
        }

        protected static event Action<AdPlacement> _onRewardedVideoAdRewardedEvent;

        /// <summary>
        /// The bool is passed through unchanged from the SDK availability callback.
        /// </summary>
        public static event Action<bool> onRewardedVideoAvailabilityChangedEvent
        {
            add
            {
                if (_onRewardedVideoAvailabilityChangedEvent == null)
                {
                    _onRewardedVideoAvailabilityChangedEvent += value;
                }
            }
            remove
            {
                if (_onRewardedVideoAvailabilityChangedEvent == value)
                {
                    _onRewardedVideoAvailabilityChangedEvent -= value;
                }
            }
        }

        protected static event Action<bool> _onRewardedVideoAvailabilityChangedEvent;

        public static event Action onRewardedVideoAdClosedEvent
        {
            add
            {
                if (_onRewardedVideoAdClosedEvent == null)
                {
                    _onRewardedVideoAdClosedEvent += value;
                }
            }
            remove
            {
                if (_onRewardedVideoAdClosedEvent == value)
                {
                    _onRewardedVideoAdClosedEvent -= value;
                }
            }
        }

        protected static event Action _onRewardedVideoAdClosedEvent;

        public static event Action onRewardedVideoAdStartedEvent
        {
            add
            {
                if (_onRewardedVideoAdStartedEvent == null)
                {
                    _onRewardedVideoAdStartedEvent += value;
                }
            }
            remove
            {
                if (_onRewardedVideoAdStartedEvent == value)
                {
                    _onRewardedVideoAdStartedEvent -= value;
                }
            }
        }

        protected static event Action _onRewardedVideoAdStartedEvent;

        public static event Action onRewardedVideoAdEndedEvent
        {
            add
            {
                if (_onRewardedVideoAdEndedEvent == null)
                {
                    _onRewardedVideoAdEndedEvent += value;
                }
            }
            remove
            {
                if (_onRewardedVideoAdEndedEvent == value)
                {
                    _onRewardedVideoAdEndedEvent -= value;
                }
            }
        }

        protected static event Action _onRewardedVideoAdEndedEvent;

        /// <summary>
        /// Unlike the interstitial show failure, rewarded show failures keep the numeric error code
        /// and the description as separate arguments.
        /// </summary>
        public static event Action<int, string> onRewardedVideoAdShowFailedEvent
        {
            add
            {
                if (_onRewardedVideoAdShowFailedEvent == null)
                {
                    _onRewardedVideoAdShowFailedEvent += value;
                }
            }
            remove
            {
                if (_onRewardedVideoAdShowFailedEvent == value)
                {
                    _onRewardedVideoAdShowFailedEvent -= value;
                }
            }
        }

        protected static event Action<int, string> _onRewardedVideoAdShowFailedEvent;

        /// <summary>
        /// Clicks carry the same AdPlacement payload as rewards, built the same way by the
        /// IronSource provider.
        /// </summary>
        public static event Action<AdPlacement> onRewardedVideoAdClickedEvent
        {
            add
            {
                if (_onRewardedVideoAdClickedEvent == null)
                {
                    _onRewardedVideoAdClickedEvent += value;
                }
            }
            remove
            {
                if (_onRewardedVideoAdClickedEvent == value)
                {
                    _onRewardedVideoAdClickedEvent -= value;
                }
            }
        }

        protected static event Action<AdPlacement> _onRewardedVideoAdClickedEvent;

        /// <summary>
        /// Receives the GameObject that a subclass attaches SDK components to. The base ignores it,
        /// so calling Init on the base has no effect.
        /// </summary>
        public virtual void Init(GameObject parentObject) { }

        /// <summary>
        /// Unity calls this as a component message; subclasses subscribe to SDK events here so
        /// callbacks flow only while the component is enabled.
        /// </summary>
        public virtual void OnEnable() { }

        /// <summary>
        /// This is the counterpart of OnEnable; subclasses must remove exactly the handlers they
        /// added, or SDK events keep calling into a disabled provider.
        /// </summary>
        public virtual void OnDisable() { }

        public virtual void LoadInterstitial() { }

        /// <summary>
        /// The default is true, so callers using the base provider proceed as if an interstitial
        /// were loaded even though showInterstitial does nothing.
        /// </summary>
        public virtual bool isInterstitialReady() { return true; }

        public virtual void showInterstitial(string location) { }

        /// <summary>
        /// The default is false, so no placement is treated as capped.
        /// </summary>
        public virtual bool isInterstitialPlacementCapped(string location) { return false; }

        /// <summary>
        /// The default is true for any location, including null or empty.
        /// </summary>
        public virtual bool isRewardedVideoAvailable(string location) { return true; }

        public virtual void showRewardedVideo(string location) { }

        /// <summary>
        /// The lowercase name is not a Unity message, so the owner has to call it with the pause
        /// flag itself.
        /// </summary>
        public virtual void onApplicationPause(bool isPaused) { }

        public virtual void loadBanner() { }

        /// <summary>
        /// In the IronSource provider the position is only stored and takes effect on the next
        /// loadBanner, so set it before loading.
        /// </summary>
        public virtual void SetBannerPosition(AdsManager.BannerPosition pos) { }

        public virtual void destroyBanner() { }

        /// <summary>
        /// The consent flag is forwarded to the SDK by subclasses; the base ignores it.
        /// </summary>
        public virtual void SetConsent(bool consented) { }

        #region Callback Functions

        /// <summary>
        /// Each callback raises its backing event only when a handler is stored, so calling it with
        /// no subscriber does nothing. The handler runs synchronously on the calling thread before
        /// the method returns.
        /// </summary>
        public void onInterstitialAdReady()
        {
            if (_onInterstitialAdReadyEvent != null)
                _onInterstitialAdReadyEvent();
        }

        /// <summary>
        /// error reaches the handler exactly as the subclass passed it.
        /// </summary>
        public void onInterstitialAdLoadFailed(string error)
        {
            if (_onInterstitialAdLoadFailedEvent != null)
                _onInterstitialAdLoadFailedEvent(error);
        }

        public void onInterstitialAdShowSucceeded()
        {
            if (_onInterstitialAdShowSucceededEvent != null)
                _onInterstitialAdShowSucceededEvent();
        }

        public void onInterstitialAdShowFailed(string error)
        {
            if (_onInterstitialAdShowFailedEvent != null)
                _onInterstitialAdShowFailedEvent(error);
        }

        public void onInterstitialAdClicked()
        {
            if (_onInterstitialAdClickedEvent != null)
                _onInterstitialAdClickedEvent();
        }

        public void onInterstitialAdOpened()
        {
            if (_onInterstitialAdOpenedEvent != null)
                _onInterstitialAdOpenedEvent();
        }

        /// <summary>
        /// adUnit is forwarded as given; the IronSource provider passes string.Empty here.
        /// </summary>
        public void onInterstitialAdClosed(string adUnit)
        {
            if (_onInterstitialAdClosedEvent != null)
                _onInterstitialAdClosedEvent(adUnit);
        }

        public void onBannerAdLoaded()
        {
            if (_onBannerAdLoadedEvent != null)
                _onBannerAdLoadedEvent();
        }

        public void onBannerAdLoadFailed(string error)
        {
            if (_onBannerAdLoadFailedEvent != null)
                _onBannerAdLoadFailedEvent(error);
        }

        public void onBannerAdClicked()
        {
            if (_onBannerAdClickedEvent != null)
                _onBannerAdClickedEvent();
        }

        public void onBannerAdScreenPresented()
        {
            if (_onBannerAdScreenPresentedEvent != null)
                _onBannerAdScreenPresentedEvent();
        }

        public void onBannerAdScreenDismissed()
        {
            if (_onBannerAdScreenDismissedEvent != null)
                _onBannerAdScreenDismissedEvent();
        }

        public void onBannerAdLeftApplication()
        {
            if (_onBannerAdLeftApplicationEvent != null)
                _onBannerAdLeftApplicationEvent();
        }

        public void onRewardedVideoAdOpened()
        {
            if (_onRewardedVideoAdOpenedEvent != null)
                _onRewardedVideoAdOpenedEvent();
        }

        /// <summary>
        /// Nothing here filters repeats, so if the SDK reports the same reward twice, handlers are
        /// called twice.
        /// </summary>
        public void onRewardedVideoAdRewarded(AdPlacement adPlacement)
        {
            if (_onRewardedVideoAdRewardedEvent != null)
                _onRewardedVideoAdRewardedEvent(adPlacement);
        }

        /// <summary>
        /// This raises the availability event on every SDK report, whether or not the value changed
        /// since the last one.
        /// </summary>
        public void onRewardedVideoAvailabilityChanged(bool available)
        {
            if (_onRewardedVideoAvailabilityChangedEvent != null)
                _onRewardedVideoAvailabilityChangedEvent(available);
        }

        public void onRewardedVideoAdClosed()
        {
            if (_onRewardedVideoAdClosedEvent != null)
                _onRewardedVideoAdClosedEvent();
        }

        public void onRewardedVideoAdStarted()
        {
            if (_onRewardedVideoAdStartedEvent != null)
                _onRewardedVideoAdStartedEvent();
        }

        public void onRewardedVideoAdEnded()
        {
            if (_onRewardedVideoAdEndedEvent != null)
                _onRewardedVideoAdEndedEvent();
        }

        /// <summary>
        /// errorCode and error are forwarded in that order as two arguments.
        /// </summary>
        public void onRewardedVideoAdShowFailed(int errorCode, string error)
        {
            if (_onRewardedVideoAdShowFailedEvent != null)
                _onRewardedVideoAdShowFailedEvent(errorCode, error);
        }

        /// <summary>
        /// The click goes to the same single-handler event slot pattern as every other callback.
        /// </summary>
        public void onRewardedVideoAdClicked(AdPlacement adPlacement)
        {
            if (_onRewardedVideoAdClickedEvent != null)
                _onRewardedVideoAdClickedEvent(adPlacement);
        }
        #endregion
    }
}
