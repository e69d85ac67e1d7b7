/*
 * Checks that a GDPR consent answer is kept across a restart, both with the network reachable and
 * without it, so that the popup does not appear again.
 */
using System.Collections.Generic;
using Core.GDPR;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SocialTests : ServerTest
{
	// Online the answer reaches the server; offline its failed post is logged. Either way it is kept.
	[Theory]
	[InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, "GDPRSuccess")]
	[InlineData(NetworkReachability.NotReachable, "GDPRError")]
	public void GdprAnswerIsSentKeptAndNotAskedAgain(NetworkReachability reachability, string answer)
	{
		Restart();
		List<string> logs = new List<string>();
		Application.LogCallback log = (text, stack, type) => logs.Add(text);
		Application.logMessageReceived += log;
		// Waits for both the popup and a registered player before setting reachability, so the
		// answer is posted under the reachability given by the test data.
		StepUntil(() => Object.FindObjectOfType<GDPRPopup>() != null && PlayerHandler.Instance.GetPlayer() != null);
		EngineHost.SetInternetReachability(reachability);
		Object.FindObjectOfType<GDPRPopup>().OnAgreePressed();
		// Waits for the log line that names the expected post outcome.
		StepUntil(() => logs.Exists(l => l.Contains(answer)));
		Application.logMessageReceived -= log;

		// On the second start, 60 steps are allowed for a popup to appear; the kept answer must
		// keep it away.
		Restart();
		EngineHost.Step(60);
		Assert.True(GDPRManager.Instance.HasAnsweredGDPR());
		Assert.Null(Object.FindObjectOfType<GDPRPopup>());
	}
}
