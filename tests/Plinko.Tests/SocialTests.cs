using System;
using System.Collections.Generic;
using Core.GDPR;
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
}
