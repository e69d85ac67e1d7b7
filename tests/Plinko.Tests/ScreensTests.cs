/*
 * Drives the real UI screens through the engine host: push, pop and replace under the screen
 * manager's canvas, popup callbacks and the popup tracker, the pause-menu and settings sound
 * toggles and how they persist, the settings links, and cross-promotions. Most tests boot to the
 * home menu and press buttons by calling their handler methods directly, then step frames so that
 * destroys and transitions finish. A destroyed object is detected with == null, which Unity makes
 * true after Destroy. Opened links are caught from log messages that begin with "OpenURL: ".
 */
using System;
using System.Collections.Generic;
using Core.Audio;
using Core.Utils;
using Facebook.Unity;
using UI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ScreensTests : ServerTest
{
	/// <summary>
	/// A bare Canvas registered as the screen manager's root, so popups can be shown without
	/// booting the game.
	/// </summary>
	private static Canvas MakeRootCanvas()
	{
		Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
		ScreenManager.Instance.SetRootCanvas(canvas);
		return canvas;
	}

	// The bootstrap scene as example/ starts it, for a player past the tutorial, stepped until the home menu is up.
	private static HomeMenu BootToHome()
	{
		// Restarts as a player past the tutorial, steps three frames and looks up the home menu;
		// this returns null if the menu isn't up by then.
		RestartPastTutorial();
		EngineHost.Step(3);
		return Object.FindObjectOfType<HomeMenu>();
	}

	[Fact]
	public void MenusPushPopAndReplaceTheRealScreensUnderTheCanvas()
	{
		HomeMenu home = BootToHome();
		Transform canvas = ScreenManager.Instance.GetCanvas().transform;
		// Home sits directly under the manager's canvas, and the loading screen is already gone.
		Assert.Same(canvas, home.transform.parent);
		Assert.Null(Object.FindObjectOfType<LoadingScreen>());

		// Customise is pushed over home: home is deactivated, not destroyed. After customise's
		// closing frames it is destroyed and home is active again.
		home.OnCustomisePressed();
		CustomiseScreen customise = Object.FindObjectOfType<CustomiseScreen>();
		Assert.False(home.gameObject.activeSelf);
		customise.OnBackButtonPressed();
		EngineHost.Step(30);
		Assert.True(customise == null);
		Assert.True(home.gameObject.activeSelf);

		// Challenge mode replaces home instead, and home is destroyed on the next frame. Backing
		// out builds a new HomeMenu, so exactly one Screen is left under the canvas.
		home.OnChallengeModePressed();
		EngineHost.Step();
		Assert.True(home == null);
		ChallengeMenu challenges = Object.FindObjectOfType<ChallengeMenu>();
		challenges.OnBackPressed();
		EngineHost.Step();
		Assert.True(challenges == null);
		Assert.IsType<HomeMenu>(Assert.Single(canvas.GetComponentsInChildren<UI.Screen>()));
	}

	[Fact]
	public void PopupReportsTheButtonThatClosedItAndLeavesTheTracker()
	{
		MakeRootCanvas();
		List<int> closedWith = new List<int>();

		// closedWith.Add receives the index of the closing button. The popup counts as active in
		// PopupTracker for as long as it is shown.
		PopupNoConnection popup = PopupBase.ShowPopup<PopupNoConnection>(PopupNoConnection.PREFAB_NAME, closedWith.Add);
		Assert.True(PopupTracker.Instance.IsPopupActive());

		popup.OnClosePressed();
		EngineHost.Step();

		// The close button reports 0. One step later the popup is destroyed and the tracker shows
		// no active popup.
		Assert.Equal(new[] { 0 }, closedWith);
		Assert.True(popup == null);
		Assert.False(PopupTracker.Instance.IsPopupActive());
	}

	[Fact]
	public void PauseMenuSoundToggleMutesAndUnmutesTheEffectsButNotTheMusic()
	{
		FlowTests.Boot().PlayFromHome();
		GameManager.Instance.PauseGame();
		AudioToggle toggle = Object.FindObjectOfType<PauseMenu>().GetComponentInChildren<AudioToggle>();
		Animator animator = toggle.GetComponent<Animator>();
		// The toggle's animator moves through AudioOn, then AudioOn2Off, then AudioOff2On as it is
		// pressed.
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("AudioOn"));

		toggle.OnToggleSFX();
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("AudioOn2Off"));
		// Turning sound off during play mutes only the effects channel; the menu channel keeps
		// playing.
		Assert.True(AudioManager.Instance.GetChannel((int)AudioManager.Channels.EFFECTS).GetAudioSource().mute);
		Assert.False(AudioManager.Instance.GetChannel((int)AudioManager.Channels.MENU).GetAudioSource().mute);

		toggle.OnToggleSFX();
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("AudioOff2On"));
		Assert.False(AudioManager.Instance.GetChannel((int)AudioManager.Channels.EFFECTS).GetAudioSource().mute);
	}

	[Fact]
	public void PauseMenuSoundToggleOnAfterARestartWithTheSoundOffUnmutesTheMusic()
	{
		FlowTests.Boot().PlayFromHome();
		GameManager.Instance.PauseGame();
		// Sound is switched off in one run, and BootToHome restarts into a new game.
		Object.FindObjectOfType<AudioToggle>().OnToggleSFX();
		BootToHome().OnPlayPressed();
		GameManager.Instance.PauseGame();
		// After the restart the menu channel starts muted, so toggling on from the pause menu has
		// to unmute it as well.
		Assert.True(AudioManager.Instance.GetChannel((int)AudioManager.Channels.MENU).GetAudioSource().mute);

		Object.FindObjectOfType<AudioToggle>().OnToggleSFX();
		Assert.False(AudioManager.Instance.GetChannel((int)AudioManager.Channels.MENU).GetAudioSource().mute);
	}

	[Fact]
	public void SettingsLinkAndFeedbackButtonsOpenTheirLinks()
	{
		HomeMenu home = BootToHome();
		home.OnSettingsbuttonPressed();
		SettingsPopUp settings = home.GetComponentInChildren<SettingsPopUp>();
		List<string> opened = new List<string>();
		// "OpenURL: " is 9 characters long, so Substring(9) keeps just the address.
		Application.LogCallback log = (text, stack, type) => { if (text.StartsWith("OpenURL: ")) opened.Add(text.Substring(9)); };
		Application.logMessageReceived += log;

		settings.OnTwitterPressed();
		settings.OnFacebookPressed();
		settings.OnTensPressed();
		// Cleared just before the email press, so the app-event check reflects that press alone.
		FB.Calls.Clear();
		settings.OnEmailPressed();
		Application.logMessageReceived -= log;
		Assert.Contains("LogAppEvent email_feedback_clicked", FB.Calls);

		// The expected addresses follow the order of the presses. The feedback mail body embeds
		// the player's id with URL encoding.
		Assert.Equal(new[] { "https://social.example/game-feed", "https://social.example/game-page/", "http://onelink.example/app",
			"mailto:feedback@example.com?subject=Game%20feedback&body=Player%20ID%3A%20" + PlayerHandler.Instance.GetPlayerID() + "%0A%0A" }, opened);
	}

	[Fact]
	public void PromotionsShowAfterAGameOnTheHomeMenuAndInSettingsAndOpenTheirGame()
	{
		FlowTests.Boot().PlayFromHome();
		// Game over goes through the video-opportunity menu. Declining there leads to
		// LevelFinished, and one more step lets the promotion clone fill in its app name.
		GameManager.Instance.GameOver();
		StepUntil(() => Object.FindObjectOfType<GameOverVideoOpportunityMenu>() != null);
		Object.FindObjectOfType<GameOverVideoOpportunityMenu>().OnWantsGameOverPressed();
		StepUntil(() => Object.FindObjectOfType<LevelFinished>() != null);
		LevelFinished finished = Object.FindObjectOfType<LevelFinished>();
		EngineHost.Step();
		Assert.Equal("Tower Stack", Text(finished, "CrossPromo/CrossPromotionAmbient(Clone)/AppName"));

		finished.OnQuitPressed();
		StepUntil(() => Object.FindObjectOfType<HomeMenu>() != null);
		HomeMenu home = Object.FindObjectOfType<HomeMenu>();
		EngineHost.Step();
		Assert.Equal("Tower Stack", Text(home, "CrossPromoFeature/CrossPromotionAmbient(Clone)/AppName"));
		// While the feature promotion is shown, the home logo is hidden.
		Assert.False(home.transform.Find("Logo").gameObject.activeSelf);
		home.OnSettingsbuttonPressed();
		EngineHost.Step();
		Transform promo = home.transform.Find("Settings/CrossPromo/CrossPromotionAmbient(Clone)");
		Assert.Equal("Tower Stack", Text(promo, "AppName"));

		List<string> logs = new List<string>();
		Application.LogCallback log = (text, stack, type) => logs.Add(text);
		Application.logMessageReceived += log;
		// Pressing the promotion logs an OpenURL for the promoted app.
		promo.GetComponent<Core.Ads.CrossPromotionAmbient>().OnPressed();
		Application.logMessageReceived -= log;
		Assert.Contains("OpenURL: https://apps.example/tower-stack", logs);
	}

	[Fact]
	public void ASecondStartShowsTheFirstStartsPromotionUntilTheServerNoLongerListsIt()
	{
		FlowTests.Boot();
		// The first start must reach the point where the feature location can show before the
		// server drops that promotion.
		StepUntil(() => Evrario.CrossPromotionManager.Instance.CanShowCrossPromotionAtLocation(Core.Ads.CrossPromotionLocations.FEATURE));
		m_server.RemoveCrossPromotion("promo_tower_stack");
		Restart();
		StepUntil(() => FlowTests.Find<HomeMenu>() != null);
		EngineHost.Step();
		// The next start still shows the promotion from the first start.
		Assert.Equal("Tower Stack", Text(FlowTests.Find<HomeMenu>(), "CrossPromoFeature/CrossPromotionAmbient(Clone)/AppName"));

		// Once the feature location can no longer show, the settings location carries the other
		// promotion.
		StepUntil(() => !Evrario.CrossPromotionManager.Instance.CanShowCrossPromotionAtLocation(Core.Ads.CrossPromotionLocations.FEATURE));
		Assert.Equal("Road Hop", Evrario.CrossPromotionManager.Instance.GetPromotion(Core.Ads.CrossPromotionLocations.SETTINGS).appName);
	}

	[Fact]
	public void SettingsSoundButtonMuteSurvivesARestart()
	{
		HomeMenu home = BootToHome();
		home.OnSettingsbuttonPressed();
		SettingsPopUp settings = home.GetComponentInChildren<SettingsPopUp>();
		// The settings popup switches between its AudioOn and AudioOff children to show the state.
		Assert.True(settings.transform.Find("AudioOn").gameObject.activeSelf);

		settings.OnSoundPress();
		Assert.True(settings.transform.Find("AudioOff").gameObject.activeSelf);

		// After a restart, the menu channel is already muted and the new settings popup opens
		// showing AudioOff.
		home = BootToHome();
		Assert.True(AudioManager.Instance.GetChannel((int)AudioManager.Channels.MENU).GetAudioSource().mute);
		home.OnSettingsbuttonPressed();
		Assert.True(home.transform.Find("Settings/AudioOff").gameObject.activeSelf);
		Assert.False(home.transform.Find("Settings/AudioOn").gameObject.activeSelf);
	}
}
