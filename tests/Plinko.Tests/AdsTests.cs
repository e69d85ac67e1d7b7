using System;
using System.IO;
using Core.Ads;
using Core.Analytics;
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
	private static string Page(int index)
	{
		return Path.Combine(Application.persistentDataPath, "cached_analytics_" + index);
	}

	[Fact]
	public void RewardedVideoReachesItsRewardCallbackOnTheNextFrame()
	{
		AdsManager.VideoResult? result = null;
		Assert.True(AdsManager.Instance.CanShowUserRequestedAd("endless_continue"));
		AdsManager.Instance.ShowUserRequestedAd(r => result = r, "endless_continue");
		Assert.Null(result);
		EngineHost.Step();
		Assert.Equal(AdsManager.VideoResult.Finished, result);
	}

	[Fact]
	public void SpecialOfferPurchaseAnswersUnpaidAndTheOfferWaitsItsCooldown()
	{
		// The boot asks for the offers, so a session's first game over finds them.
		RestartPastTutorial();
		StepUntil(() => Object.FindObjectOfType<HomeMenu>() != null);
		EngineHost.Step(60);
		Assert.True(SpecialOfferManager.Instance.TryShowSpecialOfferAtLocation("location_level_complete", false));
		SpecialOfferPopup popup = Object.FindObjectOfType<SpecialOfferPopup>();
		Assert.Equal("Now $0.01", popup.transform.Find("CTAButton/Text").GetComponent<Text>().text);

		popup.OnCTAPressed();
		EngineHost.Step();
		Assert.True(popup != null);
		Assert.False(ProductManager.Instance.HasPurchasedNoAds());
		Assert.False(SpecialOfferManager.Instance.TryShowSpecialOfferAtLocation("location_level_complete", false));
	}

	[Fact]
	public void RestoreFindsOnlyWhatTheStoreOwnsAndOwnedNoAdsStopsInterstitials()
	{
		ProductManager.Instance.RegisterProducts(new PlinkoProducts());
		GameObject restoreText = new GameObject("RestoreText");
		SettingsPopUp settings = new GameObject("Settings").AddComponent<SettingsPopUp>();
		SetField(settings, "m_restoreText", restoreText.AddComponent<Text>());
		settings.OnRestorePurchases();
		Assert.True(restoreText.activeSelf);
		AdsManager.Instance.LoadInterstitial();
		Assert.True(AdsManager.Instance.TryToShowInterstitial("interstitial_game_over_retry", null));

		StoreHost.SetOwned(PlinkoProducts.NO_ADS_CLIENT_ID, true);
		try
		{
			settings.OnRestorePurchases();
			Assert.False(restoreText.activeSelf);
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
		var settings = new KangaObjects.GameSettings();
		settings.userAdquisitionEventsSettings = new EvrarioObjects.GameSettings.UserAcquisitionEventsSettings();
		settings.userAdquisitionEventsSettings.YRewardAdsWatchedInXMilliseconds = new EvrarioObjects.GameSettings.YInXSettings { Y = 2, X = 60000 };
		SetField(GameSettingsManager.Instance, "m_gameSettings", settings);
		Handler.Initialize(null);
		for (int i = 0; i < 2; i++)
		{
			Handler.FlushSession();
			AdsManager.Instance.ShowUserRequestedAd(r => { }, "endless_continue");
			EngineHost.Step();
		}
		Handler.FlushSession();
		Assert.DoesNotContain("2RewardAdsWatchedIn60000Milliseconds", File.ReadAllText(Page(0)));
		Assert.Contains("2RewardAdsWatchedIn60000Milliseconds", File.ReadAllText(Page(1)));
	}
}
