// Stands in for the IronSource Unity SDK (6.x): the agent, ad units, banner size/position, errors and placements.
using System.Collections.Generic;
using UnityEngine;

public class IronSource
{
	static IronSource s_agent;

	public static IronSource Agent
	{
		get
		{
			if (s_agent == null)
			{
				s_agent = new IronSource();
			}
			return s_agent;
		}
	}

	List<string> m_adUnits = new List<string>();
	bool m_interstitialLoaded;

	public void init(string appKey, params string[] adUnits)
	{
		m_adUnits = new List<string>(adUnits);
		m_interstitialLoaded = false;
		Debug.Log("IronSource init " + appKey + ": " + string.Join(", ", adUnits));
		if (m_adUnits.Contains(IronSourceAdUnits.REWARDED_VIDEO))
		{
			IronSourceEvents.Post(IronSourceEvents.Kind.RewardedVideoAvailable);
		}
	}

	public bool isInterstitialReady()
	{
		return m_interstitialLoaded;
	}

	public void loadInterstitial()
	{
		if (m_adUnits.Contains(IronSourceAdUnits.INTERSTITIAL))
		{
			m_interstitialLoaded = true;
			IronSourceEvents.Post(IronSourceEvents.Kind.InterstitialReady);
		}
		else
		{
			IronSourceEvents.Post(IronSourceEvents.Kind.InterstitialLoadFailed, new IronSourceError(508, "Interstitial was not initialised"));
		}
	}

	public void showInterstitial(string placementName)
	{
		Debug.Log("IronSource showInterstitial " + placementName);
		if (!m_interstitialLoaded)
		{
			IronSourceEvents.Post(IronSourceEvents.Kind.InterstitialShowFailed, new IronSourceError(509, "Show Fail - No ads to show"));
			return;
		}
		m_interstitialLoaded = false;
		IronSourceEvents.Post(IronSourceEvents.Kind.InterstitialShown);
	}

	public bool isInterstitialPlacementCapped(string placementName)
	{
		// Always false here, unlike the SDK, which reports whether the placement has reached its
		// configured cap.
		return false;
	}

	public bool isRewardedVideoPlacementCapped(string placementName)
	{
		return false;
	}

	public bool isRewardedVideoAvailable()
	{
		// True whenever the rewarded video unit was initialised, unlike the SDK, which answers
		// from whether an ad has loaded.
		return m_adUnits.Contains(IronSourceAdUnits.REWARDED_VIDEO);
	}

	public void showRewardedVideo(string placementName)
	{
		Debug.Log("IronSource showRewardedVideo " + placementName);
		if (!isRewardedVideoAvailable())
		{
			IronSourceEvents.Post(IronSourceEvents.Kind.RewardedVideoShowFailed, new IronSourceError(509, "Show Fail - No ads to show"));
			return;
		}
		// Every show rewards one Virtual Item whatever the placement, unlike the SDK, which takes
		// the reward from the placement's settings.
		IronSourceEvents.Post(IronSourceEvents.Kind.RewardedVideoShown, null, new IronSourcePlacement(placementName, "Virtual Item", 1));
	}

	/// <summary>
	/// Only logs, unlike the SDK, which passes the pause state on to the native ad layer.
	/// </summary>
	public void onApplicationPause(bool isPaused)
	{
		Debug.Log("IronSource onApplicationPause " + isPaused);
	}

	public void setConsent(bool consent)
	{
		Debug.Log("IronSource setConsent " + consent);
	}

	public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
	{
		if (m_adUnits.Contains(IronSourceAdUnits.BANNER))
		{
			Debug.Log("IronSource banner " + size.Description + " at " + position);
			IronSourceEvents.Post(IronSourceEvents.Kind.BannerLoaded);
		}
		else
		{
			IronSourceEvents.Post(IronSourceEvents.Kind.BannerLoadFailed, new IronSourceError(508, "Banner was not initialised"));
		}
	}

	public void destroyBanner()
	{
		Debug.Log("IronSource destroyBanner");
	}
}

public class IronSourceAdUnits
{
	public static string REWARDED_VIDEO { get { return "rewardedvideo"; } }
	public static string INTERSTITIAL { get { return "interstitial"; } }
	public static string BANNER { get { return "banner"; } }
}

public class IronSourceBannerSize
{
	public static IronSourceBannerSize BANNER = new IronSourceBannerSize("BANNER");

	public IronSourceBannerSize(string description)
	{
		Description = description;
	}

	public string Description { get; private set; }
}

public enum IronSourceBannerPosition
{
	TOP = 1,
	BOTTOM = 2
}

public class IronSourceError
{
	int m_code;
	string m_description;

	public IronSourceError(int errorCode, string errorDescription)
	{
		m_code = errorCode;
		m_description = errorDescription;
	}

	public int getErrorCode()
	{
		return m_code;
	}

	public string getDescription()
	{
		return m_description;
	}
}

public class IronSourcePlacement
{
	string m_name;
	string m_rewardName;
	int m_rewardAmount;

	public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
	{
		m_name = placementName;
		m_rewardName = rewardName;
		m_rewardAmount = rewardAmount;
	}

	public string getPlacementName()
	{
		return m_name;
	}

	public string getRewardName()
	{
		return m_rewardName;
	}

	public int getRewardAmount()
	{
		return m_rewardAmount;
	}
}
