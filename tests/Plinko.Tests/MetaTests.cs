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
		FB.Calls.Clear();
	}

	// A session of a returning player, from the home menu (never asked there) to the challenges screen: the rating widget there, if asked.
	private static RatingWidget Session()
	{
		FlowTests.Boot();
		Assert.Null(Object.FindObjectOfType<RatingWidget>());
		Object.FindObjectOfType<HomeMenu>().OnChallengeModePressed();
		return Object.FindObjectOfType<RatingWidget>();
	}

	[Fact]
	public void TheFifthSessionAsksForARatingOnTheChallengesScreenAndAHighNotNowAsksAgainFiveSessionsLater()
	{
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
		widget.OnConfirmPressed();
		EngineHost.Step(30);
		Assert.Contains("OpenURL: https://downloads.example/gallery/index.html", m_logs);
		Assert.Null(Session());
	}

	[Fact]
	public void TappingAShareCellSharesASnapshotOfItWithTheLinkThenCloses()
	{
		Boot();
		PopupShareMoment.SetScreenShot(new Texture2D(8, 8, TextureFormat.RGB24, false));
		PopupShareMoment popup = PopupShareMoment.ShowPopup(120, "https://share.example/plinko");
		ShareCell cell = popup.GetComponentInChildren<ShareCell>();
		Assert.Equal("120", Text(cell, "Score"));
		TextWriter console = Console.Out;
		StringWriter shared = new StringWriter();
		Console.SetOut(shared);
		try
		{
			cell.PressedShare();
			EngineHost.Step(59);
			Assert.DoesNotContain("PostImage", shared.ToString());
			EngineHost.Step(30);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("PostImage https://share.example/plinko with image 800x1000", shared.ToString());
		Assert.Contains("LogAppEvent score score=120", FB.Calls);
		Assert.True(popup == null);
	}

	[Fact]
	public void SettingsFeedbackPressIsTracked()
	{
		Boot();
		SettingsPopUp settings = new GameObject("Settings").AddComponent<SettingsPopUp>();
		settings.OnEmailPressed();
		Assert.Contains("LogAppEvent email_feedback_clicked", FB.Calls);
	}

	[Fact]
	public void ServerPopupsShowTheirMessageAndTheUpgradeOneOpensTheDownloadPage()
	{
		Boot();
		PopupForceUpgrade upgrade = PopupBase.ShowPopup<PopupForceUpgrade>(PopupForceUpgrade.PREFAB_NAME);
		Assert.Contains(FB.Calls, c => c.StartsWith("LogAppEvent forced_upgrade_popup"));
		upgrade.OnUpgradePressed();
		Assert.Contains("OpenURL: https://downloads.example/gallery/index.html", m_logs);

		GodMessagePopup message = PopupBase.ShowPopup<GodMessagePopup>(GodMessagePopup.PREFAB_NAME);
		message.Init("Maintenance", "Back soon");
		Assert.Equal(new[] { "Maintenance", "Back soon" }, new[] { Text(message, "Title"), Text(message, "Body") });
	}

	[Fact]
	public void SessionMilestoneIsSentWhenTheThirdSessionFallsInItsWindow()
	{
		PlinkoServer.Instance.Touch();
		StepUntil(() => PlinkoGameSettingsManager.Instance.GetGameSettings().userAdquisitionEventsSettings != null);
		FB.Init();
		FB.Calls.Clear();
		Core.Analytics.Handler.Initialize(null);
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
		for (int launch = 1; launch <= 3; launch++)
		{
			Assert.DoesNotContain("LogAppEvent 3SessionsIn86400000Milliseconds", FB.Calls);
			Restart();
			StepUntil(() => PlinkoGameSettingsManager.Instance.GetGameSettings().userAdquisitionEventsSettings != null);
		}
		Assert.Contains("LogAppEvent 3SessionsIn86400000Milliseconds", FB.Calls);
	}
}
