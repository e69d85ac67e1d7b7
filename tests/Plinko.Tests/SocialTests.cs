using System;
using System.Collections.Generic;
using Core.GDPR;
using Core.Notifications;
using Core.Utils;
using Kanga.Utils;
using KangaObjects;
using KangaServer;
using UI;
using UnityEngine;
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
}
