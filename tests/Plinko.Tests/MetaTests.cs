/*
 * Covers the features around play. These are the rating prompt across sessions, the share moment
 * after a new best, and server settings that raise a message and a forced upgrade. They also
 * include the on-screen log viewer, and the session and time-spent milestones sent as FB app
 * events or to the server's analytics. Unity log messages are collected into m_logs from
 * construction until Dispose, so tests can look for the line written when a URL is opened. New
 * sessions come either from restarting the game or from pausing and resuming the application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Localisation;
using Core.Screens;
using Core.Utils;
using Facebook.Unity;
using UI;
using UI.Popups;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MetaTests : ServerTest
{
	private readonly List<string> m_logs = new List<string>();

	public MetaTests()
	{
		TextManager.Initialize();
		// This is a static event subscription and Dispose must remove it; otherwise later tests
		// would keep writing into this instance's list.
		Application.logMessageReceived += OnLog;
	}

	public override void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		base.Dispose();
	}

	private void OnLog(string text, string stack, LogType type)
	{
		m_logs.Add(text);
	}

	// The game from its bootstrap prefab, once the server's settings are there.
	private static void Boot()
	{
		Object.Instantiate(Resources.Load<GameObject>("Prefabs/Bootstrap"));
		FetchSettings();
		FB.Init();
		// Clearing the recorded FB calls after init leaves only the test's own calls to assert on.
		FB.Calls.Clear();
	}

	// A session of a returning player, from the home menu (never asked there) to the challenges screen: the rating widget there, if asked.
	private static RatingWidget Session()
	{
		// Each call is a fresh launch counting as one session; the widget must never appear on the
		// home menu, only after moving to the challenges screen.
		FlowTests.Boot();
		Assert.Null(Object.FindObjectOfType<RatingWidget>());
		Object.FindObjectOfType<HomeMenu>().OnChallengeModePressed();
		return Object.FindObjectOfType<RatingWidget>();
	}

	[Fact]
	public void TheFifthSessionAsksForARatingOnTheChallengesScreenAndAHighNotNowAsksAgainFiveSessionsLater()
	{
		// Sessions 1 to 4 show no prompt and the fifth does. A 5-star rating dismissed with Not
		// Now defers the next prompt by five sessions, to session 10.
		for (int session = 1; session < 5; session++)
		{
			Assert.Null(Session());
		}
		RatingWidget widget = Session();
		widget.OnStarPressed(5);
		widget.OnNotNowPressed();
		for (int session = 6; session < 10; session++)
		{
			Assert.Null(Session());
		}
		widget = Session();
		widget.OnStarPressed(5);
		// Confirming a 5-star rating opens the download page a few steps later, seen as a logged
		// OpenURL line, and no later session asks again.
		widget.OnConfirmPressed();
		EngineHost.Step(30);
		Assert.Contains("OpenURL: https://downloads.example/gallery/index.html", m_logs);
		Assert.Null(Session());
	}

	[Fact]
	public void ANewBestOpensTheShareMomentAndTappingItsCellSharesTheSnapshot()
	{
		GameManager game = FlowTests.Boot();
		game.PlayFromHome();
		// Ending the first endless run without continuing gives a new best of 1, which opens the
		// share moment.
		game.GameOverNoContinue();
		StepUntil(() => FlowTests.Find<PopupShareMoment>() != null);
		PopupShareMoment popup = FlowTests.Find<PopupShareMoment>();
		ShareCell cell = popup.GetComponentInChildren<ShareCell>();
		Assert.Equal("1", Text(cell, "Score"));
		Assert.NotNull(cell.transform.Find("Screenshot").GetComponent<RawImage>().texture);
		// Sharing writes its PostImage line to the console, so Console.Out is swapped for a
		// StringWriter and restored in finally even when an assert fails.
		TextWriter console = Console.Out;
		StringWriter shared = new StringWriter();
		Console.SetOut(shared);
		try
		{
			cell.PressedShare();
			// The post is delayed: nothing is written after 59 steps, the line is there after 30
			// more, and the popup has been destroyed by then.
			EngineHost.Step(59);
			Assert.DoesNotContain("PostImage", shared.ToString());
			EngineHost.Step(30);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("PostImage https://gallery.example/index.html with image 800x1000", shared.ToString());
		Assert.Contains("LogAppEvent score score=1", FB.Calls);
		Assert.True(popup == null);
	}

	[Fact]
	public void SettingsWithAMessageAndAHigherMinimumVersionShowBothPopupsAndTheUpgradeOneOpensTheDownloadPage()
	{
		// All three settings are set before the restart so the launch reads them; a minimum
		// version above the game's own makes the force-upgrade popup show alongside the message.
		m_server.SetSetting("god_message_title", "Maintenance");
		m_server.SetSetting("god_message_body", "Back soon");
		m_server.SetSetting("minimum_version", "1.3.4");
		FB.Calls.Clear();
		Restart();
		StepUntil(() => FlowTests.Find<PopupForceUpgrade>() != null);
		Assert.Contains(FB.Calls, c => c.StartsWith("LogAppEvent forced_upgrade_popup"));
		GodMessagePopup message = FlowTests.Find<GodMessagePopup>();
		Assert.Equal(new[] { "Maintenance", "Back soon" }, new[] { Text(message, "Title"), Text(message, "Body") });
		FlowTests.Find<PopupForceUpgrade>().OnUpgradePressed();
		Assert.Contains("OpenURL: https://downloads.example/gallery/index.html", m_logs);
	}

	[Fact]
	public void APressAtTheTopRightOpensTheLogViewerPausedItsTabShowsTheLogAndASecondPressCloses()
	{
		Boot();
		Debug.Log("viewer check");
		// The top-right press opens the viewer and pauses (time scale 0). The press at (100, 1890)
		// opens the tab whose text area holds the logged line. A second top-right press closes the
		// viewer, restores time scale 1 and leaves a single drawn GUI item.
		Click(1070, 1910);
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("grid cell \"UNITY\"", EngineHost.DrawnGUI);
		Click(100, 1890);
		Assert.Contains(EngineHost.DrawnGUI, d => d.StartsWith("text area") && d.Contains("Log : viewer check"));
		Click(1070, 1910);
		Assert.Equal(1f, Time.timeScale);
		Assert.Single(EngineHost.DrawnGUI);
	}

	/// <summary>
	/// Down, step, up, step: each half of the press is seen by its own frame before the next click
	/// begins.
	/// </summary>
	private static void Click(float x, float y)
	{
		EngineHost.PointerDown(x, y);
		EngineHost.Step();
		EngineHost.PointerUp();
		EngineHost.Step();
	}

	[Fact]
	public void SessionMilestoneIsSentWhenTheThirdSessionFallsInItsWindow()
	{
		FB.Calls.Clear();
		Restart();
		// Restart opens session 1 and every pause and resume opens another. The checks run before
		// each new session: with one or two sessions nothing is sent, with three the event appears
		// once, and a fourth session leaves the count at 1.
		FetchSettings();
		const string milestone = "LogAppEvent 3SessionsIn86400000Milliseconds";
		for (int session = 2; session <= 4; session++)
		{
			Assert.Equal(session == 4 ? 1 : 0, FB.Calls.Count(c => c == milestone));
			EngineHost.ApplicationPause(true);
			EngineHost.ApplicationPause(false);
		}
		Assert.Equal(1, FB.Calls.Count(c => c == milestone));
	}

	[Fact]
	public void SessionMilestoneIsSentOnTheThirdLaunch()
	{
		FB.Calls.Clear();
		// The event is absent before each of three restarts and present after the third, so it
		// follows the third launch.
		for (int launch = 1; launch <= 3; launch++)
		{
			Assert.DoesNotContain("LogAppEvent 3SessionsIn86400000Milliseconds", FB.Calls);
			Restart();
			FetchSettings();
		}
		Assert.Contains("LogAppEvent 3SessionsIn86400000Milliseconds", FB.Calls);
	}

	[Fact]
	public void TimeSpentMilestoneReachedAtAPauseReachesTheServer()
	{
		// Y=1 and X=86400000 make the event name 1TimeSpentIn86400000Milliseconds. The pause is
		// where the milestone gets reported, and the test waits for it to appear in the server's
		// analytics.
		m_server.SetSetting("user_acquisition_events_settings", System.Text.Json.Nodes.JsonNode.Parse("{\"YTimeSpentInXMilliseconds\":{\"Y\":1,\"X\":86400000}}"));
		RestartPastTutorial();
		FetchSettings();
		EngineHost.ApplicationPause(true);
		StepUntil(() => m_server.Analytics.ToJsonString().Contains("1TimeSpentIn86400000Milliseconds"), 300);
	}

	[Fact]
	public void TimeSpentMilestoneUnderTheServersSettingsIsNotSentAgainAtTheNextLaunch()
	{
		m_server.SetSetting("user_acquisition_events_settings", System.Text.Json.Nodes.JsonNode.Parse("{\"YTimeSpentInXMilliseconds\":{\"Y\":1,\"X\":86400000}}"));
		FB.Calls.Clear();
		// Two launches, each paused once, still log the event only once: a milestone already sent
		// under these settings is not repeated.
		for (int launch = 1; launch <= 2; launch++)
		{
			RestartPastTutorial();
			FetchSettings();
			EngineHost.ApplicationPause(true);
		}
		Assert.Equal(1, FB.Calls.Count(c => c == "LogAppEvent 1TimeSpentIn86400000Milliseconds"));
	}
}
