using System.Collections.Generic;
using Core.GDPR;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SocialTests : ServerTest
{
	[Fact]
	public void GdprAnswerIsSentKeptAndNotAskedAgain()
	{
		Restart();
		List<string> logs = new List<string>();
		Application.LogCallback log = (text, stack, type) => logs.Add(text);
		Application.logMessageReceived += log;
		StepUntil(() => Object.FindObjectOfType<GDPRPopup>() != null && PlayerHandler.Instance.GetPlayer() != null);
		Object.FindObjectOfType<GDPRPopup>().OnAgreePressed();
		StepUntil(() => logs.Exists(l => l.Contains("GDPRSuccess")));
		Application.logMessageReceived -= log;

		Restart();
		EngineHost.Step(60);
		Assert.True(GDPRManager.Instance.HasAnsweredGDPR());
		Assert.Null(Object.FindObjectOfType<GDPRPopup>());
	}
}
