// Stands in for the IronSource Unity SDK's IronSourceEvents: the component that delivers the SDK's callbacks, one frame after the call.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronSourceEvents : MonoBehaviour
{
	internal enum Kind
	{
		InterstitialReady, InterstitialLoadFailed, InterstitialShown, InterstitialShowFailed,
		BannerLoaded, BannerLoadFailed,
		RewardedVideoAvailable, RewardedVideoShown, RewardedVideoShowFailed
	}

	static Queue<Action> s_pending = new Queue<Action>();

	public static event Action onInterstitialAdReadyEvent;
	public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
	public static event Action onInterstitialAdShowSucceededEvent;
	public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
	/// <summary>
	/// Click events, like the banner's screen and leave-application events, are never raised by
	/// this stub, unlike the SDK, which raises them on user actions.
	/// </summary>
	public static event Action onInterstitialAdClickedEvent;
	public static event Action onInterstitialAdOpenedEvent;
	public static event Action onInterstitialAdClosedEvent;

	public static event Action onBannerAdLoadedEvent;
	public static event Action<IronSourceError> onBannerAdLoadFailedEvent;
	public static event Action onBannerAdClickedEvent;
	public static event Action onBannerAdScreenPresentedEvent;
	public static event Action onBannerAdScreenDismissedEvent;
	public static event Action onBannerAdLeftApplicationEvent;

	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action onRewardedVideoAdStartedEvent;
	public static event Action onRewardedVideoAdEndedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdClickedEvent;

	internal static void Post(Kind kind, IronSourceError error = null, IronSourcePlacement placement = null)
	{
		s_pending.Enqueue(() => Deliver(kind, error, placement));
	}

	static void Deliver(Kind kind, IronSourceError error, IronSourcePlacement placement)
	{
		switch (kind)
		{
			case Kind.InterstitialReady: onInterstitialAdReadyEvent?.Invoke(); break;
			case Kind.InterstitialLoadFailed: onInterstitialAdLoadFailedEvent?.Invoke(error); break;
			// Open, success and close all fire in one frame here, unlike the SDK, where close
			// waits for the user to dismiss the ad.
			case Kind.InterstitialShown:
				onInterstitialAdOpenedEvent?.Invoke();
				onInterstitialAdShowSucceededEvent?.Invoke();
				onInterstitialAdClosedEvent?.Invoke();
				break;
			case Kind.InterstitialShowFailed: onInterstitialAdShowFailedEvent?.Invoke(error); break;
			case Kind.BannerLoaded: onBannerAdLoadedEvent?.Invoke(); break;
			case Kind.BannerLoadFailed: onBannerAdLoadFailedEvent?.Invoke(error); break;
			case Kind.RewardedVideoAvailable: onRewardedVideoAvailabilityChangedEvent?.Invoke(true); break;
			case Kind.RewardedVideoShown:
				onRewardedVideoAdOpenedEvent?.Invoke();
				onRewardedVideoAdStartedEvent?.Invoke();
				onRewardedVideoAdEndedEvent?.Invoke();
				onRewardedVideoAdRewardedEvent?.Invoke(placement);
				onRewardedVideoAdClosedEvent?.Invoke();
				break;
			case Kind.RewardedVideoShowFailed: onRewardedVideoAdShowFailedEvent?.Invoke(error); break;
		}
	}

	void Awake()
	{
		// A new host starts the SDK afresh: callbacks meant for a host that is gone are dropped.
		s_pending.Clear();
	}

	void Update()
	{
		int count = s_pending.Count;
		for (int i = 0; i < count; i++)
		{
			s_pending.Dequeue()();
		}
	}
}
