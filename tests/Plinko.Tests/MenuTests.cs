/*
 * Checks the home, pause and ranking menus through the FlowTests helpers (Boot, Find, Text),
 * imported with using static. Each test boots the game and drives a menu by calling its button
 * handlers or sending keys through EngineHost. It then steps the engine so the change is applied.
 * Finally it reads the resulting screens, save values, time scale and the recorded FB calls.
 */
using System;
using System.Collections.Generic;
using Core.Facebook;
using Core.Utils;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static FlowTests;

public class MenuTests : ServerTest
{
	/// <summary>
	/// Rebuilding the home menu after changing a save value or a setting is how the tests see the
	/// menu pick them up; the step lets the new menu appear before it is looked up.
	/// </summary>
	private static HomeMenu Home(GameManager game)
	{
		game.SetupForMainMenu();
		EngineHost.Step();
		return Find<HomeMenu>();
	}

	[Fact]
	public void HomeButtonsFollowTheMainGameModeAndShowTheBestRound()
	{
		GameManager game = Boot();
		// With no best round saved yet the label shows a placeholder; the best round and the main
		// mode are then set before rebuilding.
		Assert.Equal(" - ", Text(Find<HomeMenu>(), "Best"));
		SaveHelpers.Instance.SetHighestEndlessLevel(12);
		PlinkoGameSettingsManager.Instance.GetGameSettings().isChallengeMainGameMode = true;
		HomeMenu home = Home(game);
		Assert.Equal(new[] { "BEST: ROUND 12", "PLAY", "ENDLESS" }, new[] { Text(home, "Best"), Text(home, "PlayButton/Text"), Text(home, "ModeButton/Text") });

		// With challenge as the main mode, PLAY opens the challenge grid and the mode button
		// starts an endless game instead.
		home.OnPlayPressed();
		EngineHost.Step();
		Assert.NotNull(Find<ChallengeMenu>());
		Home(game).OnChallengeModePressed();
		EngineHost.Step();
		Assert.Equal(GameManager.GameType.ENDLESS, game.GetGameType());
		Assert.NotNull(Find<GameplayScreen>());
	}

	[Fact]
	public void HomeSettingsCloseOnBackAndRankingLogsInPostsTheBestAndListsIt()
	{
		Boot();
		HomeMenu home = Find<HomeMenu>();
		GameObject settings = home.transform.Find("Settings").gameObject;
		home.OnSettingsbuttonPressed();
		Assert.True(settings.activeSelf);
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Step();
		Assert.False(settings.activeSelf);

		// The environment variable gives the name the ranking's FB login signs in as; the saved
		// best of 25 is what gets posted and listed under it.
		Environment.SetEnvironmentVariable("PLINKO_FB_USER", "Ann");
		SaveHelpers.Instance.SetHighestEndlessLevel(25);
		home.OnRankingPressed();
		Assert.True(home.transform.Find("Ranking").gameObject.activeSelf);
		Assert.Contains(home.GetComponentsInChildren<RankingCell>(), c => Text(c, "Name") == "Ann" && Text(c, "Score") == "25");
	}

	[Fact]
	public void RankingShowsAHigherBestKeptOnFacebookAndPostsNone()
	{
		Boot();
		Environment.SetEnvironmentVariable("PLINKO_FB_USER", "Bo");
		// Posts 40 for Bo and logs out, so the leaderboard holds a best above the local 25;
		// clearing the call log leaves only what the ranking screen itself does.
		FacebookHelper.LoginPublish(null, () => FacebookHelper.PostLeaderboardScore(40));
		FB.LogOut();
		SaveHelpers.Instance.SetHighestEndlessLevel(25);
		FB.Calls.Clear();
		HomeMenu home = Find<HomeMenu>();
		home.OnRankingPressed();
		Assert.Equal("40", Text(home, "Best"));
		// The ranking shows the leaderboard's 40 rather than the lower local 25, and sends no POST
		// because the kept score is already higher.
		Assert.DoesNotContain(FB.Calls, c => c.StartsWith("API POST"));
		Assert.Contains(home.GetComponentsInChildren<RankingCell>(), c => Text(c, "Name") == "Bo" && Text(c, "Score") == "40");
	}

	[Fact]
	public void PauseResumesOnTheBackKeyAndTheGamePausesOnReturningToTheApp()
	{
		GameManager game = Boot();
		game.PlayFromHome();
		EngineHost.Step();
		Find<GameplayScreen>().OnPausePressed();
		Assert.True(game.IsPaused());
		Assert.Equal(0f, Time.timeScale);
		Assert.False(game.GetCannonInteractionAllowed());

		// Escape toggles: the first press resumes (time scale back to 1, cannon allowed), the
		// second pauses again.
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Step();
		Assert.False(game.IsPaused());
		Assert.Equal(1f, Time.timeScale);
		Assert.True(game.GetCannonInteractionAllowed());
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Step();
		Assert.True(game.IsPaused());

		Find<PauseMenu>().OnPauseClosedPressed();
		// Leaving the app does not pause the game by itself; returning to it (pause false) is what
		// pauses it.
		EngineHost.ApplicationPause(true);
		Assert.False(game.IsPaused());
		EngineHost.ApplicationPause(false);
		Assert.True(game.IsPaused());
	}

	[Fact]
	public void PauseQuitGoesHomeFromEndlessAndToTheGridFromAChallenge()
	{
		GameManager game = Boot();
		game.PlayFromHome();
		game.PauseGame();
		Find<PauseMenu>().OnQuitPressed();
		StepUntil(() => Find<HomeMenu>() != null);
		Assert.Equal(1f, Time.timeScale);

		// Challenge levels come from the server, so the test waits for all three before loading
		// the first.
		StepUntil(() => LevelManager.Instance.GetLevels().Count == 3);
		game.LoadChallengeLevel(LevelManager.Instance.GetLevelFromIndex(0));
		game.PauseGame();
		Find<PauseMenu>().OnQuitPressed();
		StepUntil(() => Find<ChallengeMenu>() != null);
		// One more step lets the pause menu be destroyed after the challenge grid has appeared.
		EngineHost.Step();
		Assert.Null(Find<PauseMenu>());
	}

	[Fact]
	public void WonPowerUpButtonShowsInTheHUDAndComesBackWithTheSavedRun()
	{
		GameManager game = Boot();
		SaveHelpers.Instance.SetHasSeenPowerUpFTUE();
		game.PlayFromHome();
		EngineHost.Step();
		Assert.Null(Find<PowerUpAvailable>());
		GameEvents.SendPowerUpWonEvent();
		Assert.Equal("PowerUp", Find<PowerUpAvailable>().transform.parent.name);
		// Saving with the power-up won lets the second Boot restore it into the resumed run.
		game.SaveProgress();

		game = Boot();
		game.PlayFromHome();
		Assert.True(game.IsPowerUpAvailable());
		Assert.NotNull(Find<PowerUpAvailable>());
	}
}
