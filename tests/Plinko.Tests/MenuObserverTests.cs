using System.Collections.Generic;
using Core.Screens;
using Core.Utils;
using Xunit;

public class MenuObserverTests : EngineTest
{
	private class Listener : MenuObserver.IDelegate
	{
		public readonly List<object> m_notified = new List<object>();

		public void Notify(object data)
		{
			m_notified.Add(data);
		}
	}

	[Fact]
	public void MatchingInterestIsNotifiedAndOneTiedToAScreenWaitsForIt()
	{
		Listener listener = new Listener();
		MenuObserver.Instance.RegisterInterests(new MenuObserver.Observer { observerInterface = listener, interests = new[] {
			MenuObserver.GenerateInterest(ScreenID.NONE, MenuObserver.Triggers.TIMES_HIGHSCORE_BEATEN, Operator.GREATER, 2, "beaten"),
			MenuObserver.GenerateInterest(ScreenID.CHALLENGES_SCREEN, MenuObserver.Triggers.COMPLETED_CHALLENGE, Operator.EQUAL, 3, "rate") } });

		MenuObserver.Instance.FireTrigger(MenuObserver.Triggers.TIMES_HIGHSCORE_BEATEN, 2);
		MenuObserver.Instance.FireTrigger(MenuObserver.Triggers.COMPLETED_CHALLENGE, 3);
		Assert.Empty(listener.m_notified);
		MenuObserver.Instance.FireTrigger(MenuObserver.Triggers.TIMES_HIGHSCORE_BEATEN, 3);
		Assert.Equal(new object[] { "beaten" }, listener.m_notified);

		MenuObserver.Instance.SetCurrentScreen(ScreenID.CHALLENGES_SCREEN);
		Assert.Equal(new object[] { "beaten", "rate" }, listener.m_notified);
	}
}
