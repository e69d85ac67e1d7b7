/*
 * Checks gameplay rules against the running engine host: the endless basket count across a
 * restart, restart confirmation from the pause menu, re-granting an expired power-up, interstitial
 * gating by game count and cooldown, reminder notifications on pause, acquisition data reaching
 * the player record, and the ranking login. Some tests boot the whole Bootstrap prefab and fetch
 * settings. Others build only a Level from prefabs with a save state. The engine advances only
 * through EngineHost.Step and StepUntil, so each assertion depends on how many frames have run
 * before it.
 */
using System;
using System.Linq;
using Core.Ads;
using Core.Essentials;
using Core.Localisation;
using Core.Utils;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.iOS;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class RulesTests : ServerTest
{
	public RulesTests()
	{
		// xUnit builds a new instance for every test, so the text tables are loaded before any
		// test compares a string from TextManager.Get.
		TextManager.Initialize();
	}

	/// <summary>
	/// Instantiates the Bootstrap prefab and then fetches settings; the tests that call this reach
	/// GameManager.Instance and the settings managers afterwards.
	/// </summary>
	private static void Boot()
	{
		Object.Instantiate(Resources.Load<GameObject>("Prefabs/Bootstrap"));
		FetchSettings();
	}

	// A level as GameManager makes one, beside the scene's theme manager.
	private static Level CreateLevel(Level.SaveState saveState)
	{
		Object.Instantiate(Resources.Load<GameObject>("Prefabs/Managers/InventoryItemThemeManager"));
		Level level = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Levels/Level")).GetComponent<Level>();
		level.Initialise(saveState);
		return level;
	}

	/// <summary>
	/// Fills a game-manager save state from a server level that sets only cannon_balls, and returns
	/// just its level part; every other level field keeps its default.
	/// </summary>
	private static Level.SaveState NewLevelState(int balls)
	{
		GameManager.SaveState saveState = new GameManager.SaveState();
		saveState.FillFromLevel(new PlinkoServerObject.Level() { cannon_balls = balls });
		return saveState.m_levelSaveState;
	}

	/// <summary>
	/// Touches the save data before the level is built, so the basket reads whatever count was
	/// saved. Returns the Count label under the scene's NormalBasket.
	/// </summary>
	private static Text BasketCount()
	{
		PlinkoSaveData.Instance.Touch();
		CreateLevel(NewLevelState(10));
		return Object.FindObjectOfType<NormalBasket>().transform.Find("Count").GetComponent<Text>();
	}

	[Fact]
	public void EndlessBasketCountSurvivesARestart()
	{
		Text count = BasketCount();
		// A fresh endless basket shows 2, and one captured ball brings it down to 1.
		Assert.Equal("2", count.text);
		Object.FindObjectOfType<NormalBasket>().CapturedBall();
		Assert.Equal("1", count.text);

		// A quit followed by a host reset acts as a restart. The rebuilt basket must show the
		// saved 1, not the starting 2.
		EngineHost.ApplicationQuit();
		EngineHost.Reset();
		Assert.Equal("1", BasketCount().text);
	}

	[Fact]
	public void EndlessRestartFromThePauseMenuAsksFirst()
	{
		Boot();
		GameManager.Instance.PlayFromHome();
		Level level = GameManager.Instance.GetLevel();
		GameManager.Instance.PauseGame();
		// Retry while paused only opens the confirmation menu; the level instance stays the same
		// until the player confirms.
		Object.FindObjectOfType<PauseMenu>().OnRetryPressed();
		AreYouSureMenu sure = Object.FindObjectOfType<AreYouSureMenu>();
		Assert.Equal(TextManager.Get("AreYouSureMenu.Restart"), sure.GetComponentInChildren<Text>().text);
		Assert.Same(level, GameManager.Instance.GetLevel());

		sure.OnConfirmPressed();
		// Confirming takes effect over frames. A destroyed Unity object compares equal to null, so
		// this waits for the menu to be destroyed before checking for a new level.
		StepUntil(() => sure == null);
		Assert.NotSame(level, GameManager.Instance.GetLevel());
	}

	[Fact]
	public void ExpiredPowerUpCannonIsGrantedAgainWhenPowerUpsAreAlwaysOn()
	{
		Boot();
		// The setting is changed on the live settings object after boot, and the power-up FTUE is
		// marked seen before play starts.
		PlinkoGameSettingsManager.Instance.GetGameSettings().powerUpSettings.alwaysOn = true;
		SaveHelpers.Instance.SetHasSeenPowerUpFTUE();
		GameManager.Instance.PlayFromHome();
		GameEvents.SendPowerUpSelectedEvent(GameManager.PowerUpType.CANNON_EXPLOSIVE);
		StepUntil(() => GameManager.Instance.GetCannonType() == CannonController.CannonType.EXPLOSIVE);
		int won = 0;
		// The handler is removed before the assertion because GameEvents.PowerUpWon is a static
		// event and would otherwise keep counting in later tests.
		GameEvents.PowerUpWonDelegate onWon = () => won++;
		GameEvents.PowerUpWon += onWon;
		// With alwaysOn and the explosive cannon already equipped, starting the next round must
		// raise PowerUpWon exactly once.
		GameManager.Instance.GetLevel().StartNextRound();
		GameEvents.PowerUpWon -= onWon;
		Assert.Equal(1, won);
	}

	[Fact]
	public void InterstitialWaitsForItsGameCountThenForItsCooldown()
	{
		FetchSettings();
		// A returning player: only the start delay holds interstitials back, not the first-time one.
		SaveDataManager.SetInt(BucketUseStats.SESSION_COUNT, 2);
		// The ads manager asks GameSettingsUtils whether each location may show, so the gating
		// under test comes from the settings rules.
		AdsManager.Instance.SetCanShowIntersitialAtLocationDelegate(GameSettingsUtils.Instance.CanShowInterstitialAtLocation);
		AdsManager.Instance.LoadInterstitial();
		// Steps 3660 frames to get past the start delay before the first attempt.
		EngineHost.Step(60 * 61);
		const string retry = GameSettingsUtils.INTERSTITIAL_GAME_OVER_RETRY;
		bool goneOn = false;
		// A refused show still runs the continuation at once, so the caller's flow goes on without
		// an ad.
		Assert.False(AdsManager.Instance.TryToShowInterstitial(retry, () => goneOn = true));
		Assert.True(goneOn);

		// After two games over without continue, the retry location may show, but the pause-quit
		// location is still refused at the same count.
		GameManager.Instance.GameOverNoContinue();
		GameManager.Instance.GameOverNoContinue();
		Assert.False(AdsManager.Instance.TryToShowInterstitial(GameSettingsUtils.INTERSTITIAL_PAUSE_QUIT, null));
		Assert.True(AdsManager.Instance.TryToShowInterstitial(retry, null));
		// Stamping the endless interstitial time with the current time starts the cooldown. Two
		// more games meet the count again, but retry is refused.
		GameSettingsUtils.Instance.SetInterstialTimeEndless(Date.GetEpochTimeMills());
		EngineHost.Step(2);
		GameManager.Instance.GameOverNoContinue();
		GameManager.Instance.GameOverNoContinue();
		Assert.False(AdsManager.Instance.TryToShowInterstitial(retry, null));
	}

	[Fact]
	public void ReminderIsScheduledOnPauseAndClearedOnResume()
	{
		FetchSettings();
		GameSettingsUtils.Instance.Touch();
		// With no saved endless level, pausing schedules the general reminder, and resuming clears
		// every scheduled notification.
		EngineHost.ApplicationPause(true);
		Assert.Equal(new[] { "The pegs miss you" }, NotificationServices.scheduledLocalNotifications.Select(n => n.alertTitle));
		EngineHost.ApplicationPause(false);
		Assert.Empty(NotificationServices.scheduledLocalNotifications);

		// Once any endless level is saved, even an empty JSON object, the pause reminder switches
		// to the saved-game title.
		SaveHelpers.Instance.PerformEndlessSaveLevel("{}");
		EngineHost.ApplicationPause(true);
		Assert.Equal(new[] { "Your game is waiting" }, NotificationServices.scheduledLocalNotifications.Select(n => n.alertTitle));
		EngineHost.ApplicationPause(false);
	}

	[Fact]
	public void ConversionDataWaitsForThePlayerThenReachesTheServer()
	{
		PlinkoServer.Instance.Touch();
		Core.Analytics.Handler.Initialize(null);
		// Conversion data arrives before any player exists. It has to be held until registration
		// finishes and then attached to the player's acquisition.
		AppsFlyerTrackerCallbacks.Instance.didReceiveConversionData("{\"af_status\":\"Non-organic\",\"media_source\":\"ads\",\"campaign\":\"spring\"}");
		Assert.Null(PlayerHandler.Instance.GetPlayer());

		StepUntil(() => PlayerHandler.Instance.GetPlayer() != null && PlayerHandler.Instance.GetPlayer().acquisition != null);
		EvrarioObjects.Player.Acquisition acquisition = PlayerHandler.Instance.GetPlayer().acquisition.Single();
		Assert.Equal(new[] { "Non-organic", "ads", "spring" }, new[] { acquisition.status, acquisition.source, acquisition.campaign });
		// The stored campaign hash is the MD5 of the campaign name, computed with the same
		// CalculateMD5Hash extension.
		Assert.Equal("spring".CalculateMD5Hash(), acquisition.campaignHash);
	}

	[Fact]
	public void NewPlayerBootSendsTheTrackersOrganicInstallToTheServer()
	{
		// No conversion callback is sent here, yet a fresh boot still ends with exactly one
		// acquisition marked Organic.
		Restart();
		StepUntil(() => PlayerHandler.Instance.GetPlayer() != null && PlayerHandler.Instance.GetPlayer().acquisition != null);
		Assert.Equal("Organic", PlayerHandler.Instance.GetPlayer().acquisition.Single().status);
	}

	[Fact]
	public void RankingPostsNoScoreWhileLoginIsCancelled()
	{
		FlowTests.Boot();
		// Clearing the list after boot means the assertions below see only entries added by the
		// ranking press.
		FB.Calls.Clear();
		HomeMenu home = FlowTests.Find<HomeMenu>();
		// A highest level of 25 gives a score to post. The press starts a publish-permission
		// login, and no API entry appears while that login does not complete.
		SaveHelpers.Instance.SetHighestEndlessLevel(25);
		home.OnRankingPressed();
		Assert.Contains(FB.Calls, c => c.StartsWith("LogInWithPublishPermissions"));
		Assert.DoesNotContain(FB.Calls, c => c.StartsWith("API"));
	}
}
