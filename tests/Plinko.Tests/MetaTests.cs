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

public class MetaTests : ServerTest, MenuObserver.IDelegate
{
	private readonly List<string> m_logs = new List<string>();
	private readonly List<object> m_notified = new List<object>();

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

	public void Notify(object data)
	{
		m_notified.Add(data);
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

	private static RatingWidget ShowRating()
	{
		GameEvents.SendShowRateAppEvent();
		return Object.FindObjectOfType<RatingWidget>();
	}

	private static bool[] Stars(RatingWidget widget)
	{
		return widget.transform.Find("Stars").Cast<Transform>().Select(s => s.gameObject.activeSelf).ToArray();
	}

	[Fact]
	public void HighRatingLocksAtOnceAndConfirmOpensTheStoreReview()
	{
		Boot();
		RatingWidget widget = ShowRating();
		Assert.False(widget.transform.Find("Confirm").gameObject.activeSelf);
		widget.OnStarPressed(2);
		Assert.Equal(TextManager.Get("RatingWidget.GiveFeedback"), Text(widget, "Confirm/Text"));
		widget.OnStarPressed(4);
		Assert.Equal(TextManager.Get("RatingWidget.Review"), Text(widget, "Confirm/Text"));
		widget.OnStarPressed(1);
		Assert.Equal(new[] { true, true, true, true, false }, Stars(widget));

		widget.OnConfirmPressed();
		EngineHost.Step(30);
		Assert.False(widget.gameObject.activeSelf);
		Assert.Contains("LogAppEvent rate_us_home_pressed", FB.Calls);
		Assert.Contains("OpenURL: ", m_logs);
	}

	[Fact]
	public void LowRatingCanBeChangedForAMomentThenConfirmWritesTheFeedbackMail()
	{
		Boot();
		RatingWidget widget = ShowRating();
		widget.OnStarPressed(3);
		EngineHost.Step(95);
		widget.OnStarPressed(5);
		Assert.Equal(new[] { true, true, true, false, false }, Stars(widget));
		Assert.Equal(TextManager.Get("RatingWidget.FeedbackDesc"), Text(widget, "SubHeader"));

		widget.OnConfirmPressed();
		EngineHost.Step(30);
		string mail = Assert.Single(m_logs, l => l.StartsWith("OpenURL: mailto:"));
		Assert.StartsWith("OpenURL: mailto:" + TextManager.Get("RatingWidget.EmailRecipient") + "?subject=", mail);
		Assert.Contains(PlayerHandler.Instance.GetPlayerID(), mail);
		Assert.DoesNotContain("+", mail);
		Assert.DoesNotContain("LogAppEvent rate_us_home_pressed", FB.Calls);
	}

	[Fact]
	public void SessionTriggerFiresAtStartAndNotNowPostponesAHighRatingButEndsALowOne()
	{
		Boot();
		MenuObserver.Instance.RegisterInterests(new MenuObserver.Observer { observerInterface = this, interests = new[] {
			MenuObserver.GenerateInterest(ScreenID.NONE, MenuObserver.Triggers.SESSIONS_SINCE_RATING_NOT_NOW, Operator.GREATER, 1000, "rate") } });
		Assert.Equal(new object[] { "rate" }, m_notified);

		RatingWidget widget = ShowRating();
		widget.OnStarPressed(5);
		widget.OnNotNowPressed();
		Assert.False(widget.gameObject.activeSelf);
		Assert.True(RateAppManager.Instance.IsRatedPositive());
		Assert.False(RateAppManager.Instance.IsAppReviewed());

		widget.gameObject.SetActive(true);
		widget.Init();
		widget.OnStarPressed(2);
		widget.OnNotNowPressed();
		Assert.True(RateAppManager.Instance.IsAppReviewed());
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
		FetchSettings();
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
}
