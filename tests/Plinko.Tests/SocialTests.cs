using System;
using System.Collections.Generic;
using Core.GDPR;
using Facebook.Unity;
using Core.Notifications;
using Core.Utils;
using Kanga.Utils;
using KangaObjects;
using KangaServer;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class SocialTests : ServerTest, PlayerServer.IDelegateCreate
{
	private Player m_player;

	void PlayerServer.IDelegateCreate.PlayerCreated(Player player) { m_player = player; }
	void PlayerServer.IDelegateCreate.SetPlayer(Player player) { m_player = player; }
	void PlayerServer.IDelegateCreate.Error() { }

	private static GameObject Inactive(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	private static T Child<T>(Component parent, string name) where T : Component
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child.AddComponent<T>();
	}

	[Fact]
	public void GdprAnswerIsSentKeptAndNotAskedAgain()
	{
		SaveDataManager.GetTypedInstance<KangaSaveDataManager>();
		PlinkoServer.Instance.Touch();
		new PlayerServer(this).CreatePlayer();
		StepUntil(() => m_player != null, 300);
		List<string> logs = new List<string>();
		Application.logMessageReceived += (text, stack, type) => logs.Add(text);
		ScreenManager.Instance.SetRootCanvas(new GameObject("Canvas").AddComponent<Canvas>());
		GDPRData data = Resources.Load<GDPRData>("Settings/GDPRData");

		GDPRManager.Instance.SetGDPRData(data);
		Assert.False(GDPRManager.Instance.HasAnsweredGDPR());
		GDPRManager.Instance.CheckGPDR();
		Object.FindObjectOfType<GDPRPopup>().OnAgreePressed();
		StepUntil(() => logs.Exists(l => l.Contains("GDPRSuccess")), 300);

		EngineHost.ApplicationPause(true);
		EngineHost.Reset();
		SaveDataManager.GetTypedInstance<KangaSaveDataManager>();
		ScreenManager.Instance.SetRootCanvas(new GameObject("Canvas").AddComponent<Canvas>());
		GDPRManager.Instance.SetGDPRData(data);
		GDPRManager.Instance.CheckGPDR();
		EngineHost.Step();
		Assert.True(GDPRManager.Instance.HasAnsweredGDPR());
		Assert.Null(Object.FindObjectOfType<GDPRPopup>());
	}

	[Fact]
	public void HolderBadgeShowsWhileItsLocationHasNewsAndClearsWhenRead()
	{
		GameObject widget = Inactive("NotificationWidget");
		widget.AddComponent<NotificationWidget>();
		new GameObject("Badge").transform.SetParent(widget.transform, false);
		GameObject holder = Inactive("Holder");
		NotificationHolder holderComponent = holder.AddComponent<NotificationHolder>();
		Notification[] watched = { new Notification(string.Empty, "customise") };
		SetField(holderComponent, "m_notificationWidget", widget.GetComponent<NotificationWidget>());
		SetField(holderComponent, "m_notifications", watched);
		holder.SetActive(true);
		GameObject badge = holder.GetComponentInChildren<NotificationWidget>(true).transform.GetChild(0).gameObject;
		Assert.False(badge.activeSelf);

		NotificationRefresher.Instance.SendLocalNotification("ball_red", "shop");
		Assert.False(badge.activeSelf);
		NotificationRefresher.Instance.SendLocalNotification("ball_blue", "customise");
		Assert.True(badge.activeSelf);

		NotificationRefresher.Instance.SetNotificationsRead(watched);
		Assert.False(badge.activeSelf);
	}

	[Fact]
	public void RankingListsTheFriendsScoresTheGraphAnswers()
	{
		FB.Init();
		FB.SetLoggedInUser("42");
		FB.SetGraphAnswer(HttpMethod.GET, "app/scores?fields=score,user",
			"{\"data\":[{\"score\":120,\"user\":{\"name\":\"Ann\",\"id\":\"42\"}},{\"score\":80,\"user\":{\"name\":\"Bob\",\"id\":\"7\"}}]}");
		RankingCell cell = new GameObject("Cell").AddComponent<RankingCell>();
		SetField(cell, "m_nameField", Child<Text>(cell, "Name"));
		SetField(cell, "m_score", Child<Text>(cell, "Score"));
		RankingScreen ranking = new GameObject("Ranking").AddComponent<RankingScreen>();
		SetField(ranking, "m_cellPrefab", cell);
		SetField(ranking, "m_scrollTransform", new GameObject("Scroll", typeof(RectTransform)).GetComponent<RectTransform>());

		ranking.FetchData();

		Transform list = GameObject.Find("Scroll").transform;
		Assert.Equal(2, list.childCount);
		Text[] second = list.GetChild(1).GetComponentsInChildren<Text>();
		Assert.Equal(new[] { "Bob", "80" }, new[] { second[0].text, second[1].text });
		Assert.Contains("API GET 7/picture?type=normal&redirect=false", FB.Calls);
		FB.SetLoggedInUser(null);
	}
}
