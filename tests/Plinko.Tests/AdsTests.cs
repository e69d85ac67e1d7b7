/*
 * Drives the ad, offer and analytics paths end to end through the ServerTest harness. Each test
 * sets what the local server answers, boots the game or initialises the handler, and advances
 * frames with EngineHost. It then checks scene objects, saved flags, the offline analytics files
 * under persistentDataPath, or what the server received. The restore test reuses FlowTests.Boot
 * and Find.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using Core.Ads;
using Core.Analytics;
using Core.Utils;
using Evrario;
using Evrario.Market;
using Kanga.Market;
using UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using ProductManager = Kanga.Market.ProductManager;

public class AdsTests : ServerTest
{
	/// <summary>
	/// The file of the index-th offline analytics page; the event test expects Page(0) to be gone
	/// once its events have been sent on.
	/// </summary>
	private static string Page(int index)
	{
		return Path.Combine(Application.persistentDataPath, "cached_analytics_" + index);
	}

	[Fact]
	public void SpecialOfferPurchaseAnswersUnpaidAndTheOfferWaitsItsCooldownAndIsKeptForAnOfflineStart()
	{
		// The boot asks for the offers, so a session's first game over finds them.
		RestartPastTutorial();
		StepUntil(() => Object.FindObjectOfType<HomeMenu>() != null);
		EngineHost.Step(60);
		Assert.True(SpecialOfferManager.Instance.TryShowSpecialOfferAtLocation("location_level_complete", false));
		SpecialOfferPopup popup = Object.FindObjectOfType<SpecialOfferPopup>();
		Assert.Equal("Now $0.01", popup.transform.Find("CTAButton/Text").GetComponent<Text>().text);

		// Pressing the call to action leaves nothing owned: the popup stays open, no-ads is not
		// owned, and the same location now refuses the offer.
		popup.OnCTAPressed();
		EngineHost.Step();
		// popup != null uses Unity's overloaded equality, which also treats a destroyed object as
		// null, so this proves the popup was not closed; Assert.NotNull would pass even on a
		// destroyed one.
		Assert.True(popup != null);
		Assert.False(ProductManager.Instance.HasPurchasedNoAds());
		Assert.False(SpecialOfferManager.Instance.TryShowSpecialOfferAtLocation("location_level_complete", false));

		// With the server stopped the next start cannot fetch offers, so the offer shown after it
		// must come from what the earlier run kept on the device.
		m_server.Stop();
		Restart();
		StepUntil(() => Object.FindObjectOfType<HomeMenu>() != null);
		Assert.True(SpecialOfferManager.Instance.TryShowSpecialOfferAtLocation("location_level_complete", true));
	}

	[Fact]
	public void RestoreFindsOnlyWhatTheStoreOwnsAndOwnedNoAdsStopsInterstitials()
	{
		// Zero games between interstitials and zero start delays let the first interstitial
		// request succeed, so only owning no-ads can block it below.
		m_server.SetSetting("ad_settings", JsonNode.Parse("{\"max_games_between_interstitials\":0,\"interstitial_start_delay\":0,\"firstTimeInterstitialStartDelay\":0}"));
		FlowTests.Boot();
		HomeMenu home = FlowTests.Find<HomeMenu>();
		home.OnSettingsbuttonPressed();
		SettingsPopUp settings = home.GetComponentInChildren<SettingsPopUp>();
		settings.OnRestorePurchases();
		AdsManager.Instance.LoadInterstitial();
		Assert.True(AdsManager.Instance.TryToShowInterstitial("interstitial_game_over_retry", null));
		EngineHost.Step(2);

		// StoreHost.SetOwned is static, so its ownership outlives this test; the finally clears it
		// even when an assert fails.
		StoreHost.SetOwned(PlinkoProducts.NO_ADS_CLIENT_ID, true);
		try
		{
			settings.OnRestorePurchases();
			Assert.True(SaveDataManager.GetBool(BucketAds.HAS_PURCHASED_NO_ADS));
			Assert.False(AdsManager.Instance.TryToShowInterstitial("interstitial_game_over_retry", null));
		}
		finally
		{
			StoreHost.SetOwned(PlinkoProducts.NO_ADS_CLIENT_ID, false);
		}
	}

	[Fact]
	public void EventWaitsInOfflinePagesUntilThePlayerExistsThenReachesTheServer()
	{
		Handler.Initialize(null);
		EveryplayManager.Instance.SendReplayPressedAnalyticEvent("home");
		Handler.FlushSession();
		Assert.Contains("replay_moment_clicked", File.ReadAllText(Page(0)));

		Handler.SetPlayerRecordKangaAnalytics(true);
		Assert.False(File.Exists(Page(0)));
		StepUntil(() => m_server.Analytics.Count > 0, 300);
		Assert.Contains("replay_moment_clicked", m_server.Analytics.ToJsonString());
	}

	[Fact]
	public void RewardedVideoMilestoneFiresFromItsSettings()
	{
		// Y is the number of rewarded videos and X the window in milliseconds; the event name is
		// built from both, so 2 and 60000 give 2RewardAdsWatchedIn60000Milliseconds.
		m_server.SetSetting("user_acquisition_events_settings", JsonNode.Parse("{\"YRewardAdsWatchedInXMilliseconds\":{\"Y\":2,\"X\":60000}}"));
		FetchSettings();
		Handler.Initialize(null);
		for (int i = 0; i < 2; i++)
		{
			// A flush before each ad and one after the last split the events by ad, so finding the
			// milestone in Page(1) and not in Page(0) shows it fired with the second ad.
			Handler.FlushSession();
			AdsManager.Instance.ShowUserRequestedAd(r => { }, "endless_continue");
			EngineHost.Step();
		}
		Handler.FlushSession();
		Assert.DoesNotContain("2RewardAdsWatchedIn60000Milliseconds", File.ReadAllText(Page(0)));
		Assert.Contains("2RewardAdsWatchedIn60000Milliseconds", File.ReadAllText(Page(1)));
	}
}
