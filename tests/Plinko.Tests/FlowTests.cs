/*
 * Follows the main flows from the home menu: endless rounds, game over with its video continue,
 * the finished screen, the challenge grid and tutorial levels. Boot restarts past the tutorial and
 * waits for the home menu and for settings with a version above 0, and other test classes reuse
 * Boot and Find. Results come from scene objects, SaveHelpers and XPManager. Reports come from
 * FB.Calls, which tests clear before the part they check.
 */
using System;
using System.Linq;
using Core.Ads;
using Core.Utils;
using Core.XP;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class FlowTests : ServerTest
{
	internal static T Find<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}

	// The bootstrap scene for a player past the tutorial, up to the home menu with the server's settings.
	internal static GameManager Boot()
	{
		RestartPastTutorial();
		StepUntil(() => Find<HomeMenu>() != null && PlinkoGameSettingsManager.Instance.GetGameSettings().version > 0);
		return GameManager.Instance;
	}

	private static string Round()
	{
		// On a challenge level this label shows the level's number rather than an endless round.
		return Find<GameplayScreen>().transform.Find("LevelNumber/Round").GetComponent<Text>().text;
	}

	[Fact]
	public void RoundStartsOnceCannonAndBasketAreReadyAndTheEndlessRunResumes()
	{
		GameManager game = Boot();
		game.PlayFromHome();
		Assert.Equal(1, game.GetRoundNumber());
		// A round ends only when both the cannon and the basket are ready: the second cannon call
		// changes nothing, the basket call moves to round 2, and a second basket call alone does
		// not start round 3.
		game.CannonReadyForNextRoundStart();
		game.CannonReadyForNextRoundStart();
		Assert.Equal(1, game.GetRoundNumber());
		game.BasketReadyForNextRoundStart();
		Assert.Equal(2, game.GetRoundNumber());
		game.BasketReadyForNextRoundStart();
		Assert.Equal(2, game.GetRoundNumber());
		EngineHost.Step(120);

		// The second Boot stands for the next launch, where PlayFromHome resumes the saved endless
		// run at round 2.
		game = Boot();
		game.PlayFromHome();
		Assert.Equal(2, game.GetRoundNumber());
		Assert.Equal("2", Round());
	}

	[Fact]
	public void GameOverOffersTheVideoContinueOnceThenTheRunEndsAndIsReportedOnce()
	{
		GameManager game = Boot();
		FB.Calls.Clear();
		game.PlayFromHome();
		game.GameOver();
		EngineHost.Step(40);
		GameOverVideoOpportunityMenu offer = Find<GameOverVideoOpportunityMenu>();
		offer.OnContinueWithVideoPressed();
		StepUntil(() => offer == null);

		// After the continue has been used, the next game over goes straight to the finished
		// screen.
		game.GameOver();
		EngineHost.Step(40);
		Assert.Null(Find<GameOverVideoOpportunityMenu>());
		StepUntil(() => Find<LevelFinished>() != null);
		LevelFinished finished = Find<LevelFinished>();
		finished.OnCustomisePressed();
		StepUntil(() => Find<CustomiseScreen>() != null);
		// Quitting while the customise screen is still up returns home, and the run's single stats
		// event records both the used continue and cosmetics as the next option.
		finished.OnQuitPressed();
		StepUntil(() => Find<HomeMenu>() != null);
		Assert.Contains("last_chance_used=1", Assert.Single(FB.Calls, c => c.StartsWith("LogAppEvent ballblast_endless_stats") && c.Contains("next_option=cosmetics")));
		Assert.Single(FB.Calls, c => c.StartsWith("LogAppEvent ballblast_endless_stats"));
	}

	[Fact]
	public void LevelFinishedShowsTheNewBestAwardsXPOnceAndRetries()
	{
		GameManager game = Boot();
		// With per-level XP off and a best of 1, reaching round 2 makes 2 the new best and grants
		// 10 XP once; a retry starts again at round 1 and grants no more.
		PlinkoGameSettingsManager.Instance.GetGameSettings().endlessXPLevelSettings.giveXPPerLevel = false;
		SaveHelpers.Instance.SetHighestEndlessLevel(1);
		game.PlayFromHome();
		game.CannonReadyForNextRoundStart();
		game.BasketReadyForNextRoundStart();
		game.GameOverNoContinue();
		StepUntil(() => Find<LevelFinished>() != null);
		LevelFinished finished = Find<LevelFinished>();
		Assert.Equal("ROUND 2", finished.transform.Find("Score").GetComponent<Text>().text);
		Assert.Equal("BEST: 2", finished.transform.Find("Best").GetComponent<Text>().text);
		StepUntil(() => finished.transform.Find("NewHighScore").gameObject.activeSelf);
		Assert.Equal(10, XPManager.Instance.GetXP());

		finished.OnRetryLevelPressed();
		StepUntil(() => finished == null);
		Assert.Equal(1, game.GetRoundNumber());
		Assert.Equal(10, XPManager.Instance.GetXP());
	}

	[Fact]
	public void ANewBestMadeWhileLoggedInIsPostedAtTheGameOver()
	{
		GameManager game = Boot();
		SaveHelpers.Instance.SetHighestEndlessLevel(2);
		Environment.SetEnvironmentVariable("PLINKO_FB_USER", "Ann");
		Find<HomeMenu>().OnRankingPressed();
		game.PlayFromHome();
		FB.Calls.Clear();
		// Rounds are forced until the continue offer appears, with 20 rounds as the limit; the
		// score posted to me/scores is the round the run ended on.
		while (Find<GameOverVideoOpportunityMenu>() == null)
		{
			Assert.True(game.GetRoundNumber() < 20, "no game over");
			game.CannonReadyForNextRoundStart();
			game.BasketReadyForNextRoundStart();
			EngineHost.Step(60);
		}
		Find<GameOverVideoOpportunityMenu>().OnWantsGameOverPressed();
		StepUntil(() => Find<LevelFinished>() != null);
		Assert.Contains("API POST me/scores score=" + game.GetRoundNumber(), FB.Calls);
	}

	private static ChallengeMenu OpenChallenges(GameManager game, int levels = 3)
	{
		StepUntil(() => LevelManager.Instance.GetLevels().Count == levels);
		game.ShowChallengeMenu();
		return Find<ChallengeMenu>();
	}

	private static string[] CellStates(ChallengeMenu menu)
	{
		string[] states = { "Completed", "Unlocked", "Unlocking", "Locked" };
		// Each cell's animator state is matched against the four names; Single throws if a cell is
		// in none of them.
		return menu.GetComponentsInChildren<LevelSelectCell>().Select(c => states.Single(s => c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(s))).ToArray();
	}

	[Fact]
	public void WinningAChallengeSavesProgressAwardsXPAndGoesOnToTheNextLevelOrTheGrid()
	{
		GameManager game = Boot();
		ChallengeMenu menu = OpenChallenges(game);
		LevelSelectCell[] cells = menu.GetComponentsInChildren<LevelSelectCell>();
		// Only the first level is open: pressing the locked second starts no game, while the first
		// starts a challenge.
		Assert.Equal(new[] { false, true, true }, cells.Select(c => c.IsLocked()));
		cells[1].OnButtonPress();
		Assert.Null(Find<GameplayScreen>());
		cells[0].OnButtonPress();
		Assert.Equal(GameManager.GameType.CHALLENGE, game.GetGameType());
		EngineHost.Step();

		game.GameOverChallengeMode(true);
		ChallengeWonMenu won = Find<ChallengeWonMenu>();
		EngineHost.Step();
		// Winning level 1 saves 2 as the highest challenge level and grants exactly that level's
		// xpEarned.
		Assert.Equal(2, SaveHelpers.Instance.HighestChallengeLevel());
		Assert.Equal(LevelManager.Instance.GetLevelFromIndex(0).xpEarned, XPManager.Instance.GetXP());
		won.OnNextLevelPressed();
		StepUntil(() => won == null);
		// Next level plays index 1 with its label at 2; a second win and a return to the grid show
		// both levels completed and the third unlocking.
		Assert.Equal(1, LevelManager.Instance.GetCurrentLevel());
		Assert.Equal("2", Round());
		Assert.False(game.IsGameOver());

		game.GameOverChallengeMode(true);
		EngineHost.Step();
		Find<ChallengeWonMenu>().OnChallengeMenuButtonPressed();
		Assert.Equal(new[] { "Completed", "Completed", "Unlocking" }, CellStates(Find<ChallengeMenu>()));
	}

	[Fact]
	public void APartFilledLastRowOfLevelsGetsAWholeRowOfTheGrid()
	{
		m_server.AddLevel("{\"objectID\":\"level_4\",\"type\":\"pancake_level\",\"version\":1,\"level_number\":3,\"category_id\":\"challenge\",\"cells\":[]}");
		GridLayoutGroup grid = OpenChallenges(Boot(), 4).GetComponentInChildren<GridLayoutGroup>();
		// The fourth level sits alone in a new row, yet the grid's height still covers two full
		// rows of cells and spacing.
		Assert.True(grid.GetComponent<RectTransform>().sizeDelta.y >= 2 * (grid.cellSize.y + grid.spacing.y));
	}

	[Fact]
	public void LostChallengeRetriesCustomisesThenQuitsToTheLevelGridReportingOncePerPlay()
	{
		GameManager game = Boot();
		FB.Calls.Clear();
		SaveHelpers.Instance.ChallengeCompleted(1);
		ChallengeMenu menu = OpenChallenges(game);
		// With level 1 completed the second cell plays its unlocking state; after one play of it
		// the grid shows it plainly unlocked.
		Assert.Equal(new[] { "Completed", "Unlocking", "Locked" }, CellStates(menu));
		menu.LevelSelected(1);
		game.GameOverChallengeMode(false);
		StepUntil(() => Find<GameOverChallenge>() != null);
		GameOverChallenge lost = Find<GameOverChallenge>();
		lost.OnRetryPressed();
		StepUntil(() => lost == null);
		Assert.Equal(GameManager.GameType.CHALLENGE, game.GetGameType());
		Assert.True(game.GetCannonInteractionAllowed());

		game.GameOverChallengeMode(false);
		StepUntil(() => Find<GameOverChallenge>() != null);
		lost = Find<GameOverChallenge>();
		lost.OnCustomisePressed();
		StepUntil(() => Find<CustomiseScreen>() != null);
		lost.OnQuitPressed();
		StepUntil(() => Find<ChallengeMenu>() != null);
		Assert.Equal(new[] { "Completed", "Unlocked", "Locked" }, CellStates(Find<ChallengeMenu>()));
		// Each ended play of level_2 sends one adventure stats event, so the retry and the quit
		// give exactly two, in that order.
		string[] stats = FB.Calls.Where(c => c.StartsWith("LogAppEvent ballblast_adventure_stats") && c.Contains(" level_id=level_2") && c.Contains(" level_number=1")).ToArray();
		Assert.Collection(stats, c => Assert.Contains("next_option=retry", c), c => Assert.Contains("next_option=cosmetics", c));
	}

	[Fact]
	public void TutorialLevelsAreNeverSavedAndTheChallengeOneIsTheFirstLevel()
	{
		GameManager game = Boot();
		game.InitFTUELevel(false);
		Assert.Equal(GameManager.GameType.FTUE, game.GetGameType());
		Assert.True(string.IsNullOrEmpty(SaveHelpers.Instance.GetEndlessSave()));

		StepUntil(() => LevelManager.Instance.GetLevels().Count == 3);
		LevelManager.Instance.SetCurrentLevel(2);
		// Even with the current level set to index 2, the challenge tutorial plays as level 1.
		game.InitFTUELevel(true);
		EngineHost.Step();
		Assert.Equal(GameManager.GameType.FTUE, game.GetGameType());
		Assert.Equal("1", Round());
	}
}
