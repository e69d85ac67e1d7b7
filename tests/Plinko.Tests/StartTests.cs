/*
 * Boots the game end to end from the first scene, once for a returning player and once for a new
 * player with the server stopped. Boot<T> restarts and steps until the wanted screen exists.
 * Dispose deletes persistent data after the base teardown, so saves from one test do not carry
 * into the next.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class StartTests : ServerTest
{
	public override void Dispose()
	{
		base.Dispose();
		Directory.Delete(Application.persistentDataPath, true);
	}

	// As example/ runs the game: the first scene's bootstrap prefab, then frames; the run before ends as a quit.
	private static T Boot<T>() where T : UI.Screen
	{
		Restart();
		StepUntil(() => Object.FindObjectOfType<T>() != null, 300);
		EngineHost.Step();
		return Object.FindObjectOfType<T>();
	}

	[Fact]
	public void AReturningPlayerGoesFromTheLoadingScreenToTheHomeMenu()
	{
		// The first start is a new player who lands in gameplay. The second start is a returning
		// player who reaches home with the same auth player id.
		Assert.NotNull(Boot<GameplayScreen>());
		string playerId = PlinkoServer.Instance.AuthDetails.authPlayerId;

		HomeMenu home = Boot<HomeMenu>();
		Assert.NotNull(home);
		Assert.Null(Object.FindObjectOfType<LoadingScreen>());
		Assert.Equal(playerId, PlinkoServer.Instance.AuthDetails.authPlayerId);
		Assert.Equal("PLAY", home.transform.Find("PlayButton/Text").GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void ANewPlayerWithoutTheServerLeavesTheLoadingScreenAfterThreeSecondsPlaysRoundsAndQuitsFromThePauseMenu()
	{
		m_server.Stop();
		Restart();
		// With no server, the loading screen is still up after 170 steps and is replaced by
		// gameplay within 20 more.
		EngineHost.Step(170);
		Assert.NotNull(Object.FindObjectOfType<LoadingScreen>());
		Assert.Null(Object.FindObjectOfType<GameplayScreen>());
		EngineHost.Step(20);
		Assert.Null(Object.FindObjectOfType<LoadingScreen>());
		GameplayScreen screen = Object.FindObjectOfType<GameplayScreen>();
		// The tutorial is already marked complete once gameplay appears.
		Assert.True(SaveHelpers.Instance.GetTutorialComplete());
		// Both readiness calls together move the game from round 1 to round 2.
		GameManager.Instance.CannonReadyForNextRoundStart();
		GameManager.Instance.BasketReadyForNextRoundStart();
		Assert.Equal(2, GameManager.Instance.GetRoundNumber());

		screen.OnPausePressed();
		Object.FindObjectOfType<PauseMenu>().OnQuitPressed();
		StepUntil(() => Object.FindObjectOfType<HomeMenu>() != null);
	}
}
