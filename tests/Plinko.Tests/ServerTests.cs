/*
 * Tests the game's server clients against the test server provided by ServerTest: the storage
 * fetch of settings and challenges at boot, the settings version comparison, level fetching and
 * its disk cache, and the BankServer success, cache and failure callbacks. The class itself is the
 * BankServer delegate and records each callback name in m_calls, so tests assert on the exact
 * order. Dispose deletes the persistent data directory after the base teardown, so cached answers
 * and saves from one test cannot reach the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evrario;
using KangaObjects;
using KangaServer;
using PlinkoServerObject;
using UnityEngine;
using Xunit;

public class ServerTests : ServerTest, BankServer.IDelegate
{
	/// <summary>
	/// Callback names in the order they arrive; tests clear it between phases.
	/// </summary>
	private readonly List<string> m_calls = new List<string>();

	public override void Dispose()
	{
		base.Dispose();
		Directory.Delete(Application.persistentDataPath, true);
	}

	/// <summary>
	/// Starts analytics with the server's auth player id and steps up to 300 frames until a player
	/// exists, then returns that player's id.
	/// </summary>
	private static string RegisterPlayer()
	{
		PlinkoServer.Instance.Touch();
		PlayerHandler.Instance.Touch();
		Core.Analytics.Handler.Initialize(PlinkoServer.Instance.AuthDetails.authPlayerId);
		StepUntil(() => PlayerHandler.Instance.GetPlayer() != null, 300);
		return PlayerHandler.Instance.GetPlayerID();
	}

	[Fact]
	public void StorageSettingsAndChallengesComeFromTheGameServerAtBoot()
	{
		string settings = null, challenges = null;
		S3Manager.RecievedGameSettingsDelegate onSettings = data => settings = data;
		S3Manager.RecievedChallengesDelegate onChallenges = data => challenges = data;
		S3Manager.OnRecievedGameSettings += onSettings;
		S3Manager.OnRecievedChallenges += onChallenges;
		// A storage host that answers 404 with an error body: nothing reaches the listeners.
		Environment.SetEnvironmentVariable("PLINKO_SERVER_URL", "http://127.0.0.1:" + m_server.Port + "/missing/");
		Restart();
		EngineHost.Step(60);
		// The null-coalescing form asserts that both values are still null.
		Assert.Null(settings ?? challenges);

		Environment.SetEnvironmentVariable("PLINKO_SERVER_URL", "http://127.0.0.1:" + m_server.Port + "/");
		Restart();
		StepUntil(() => settings != null && challenges != null, 300);
		S3Manager.OnRecievedGameSettings -= onSettings;
		S3Manager.OnRecievedChallenges -= onChallenges;
		// Checks fragments of the served JSON text instead of parsing it.
		Assert.Contains("\"gameID\":\"pancake\"", settings);
		Assert.Contains("\"objectID\":\"level_1\"", challenges);
	}

	[Fact]
	public void SettingsOfAnotherGameAreNeverNewer()
	{
		PlinkoServer.Instance.Touch();
		PlinkoGameSettings current = new PlinkoGameSettings();
		// IsNewer holds only for the matching game id with a higher version. A version 2 with
		// another id fails, and the same id with the default version fails.
		Assert.True(new PlinkoGameSettings() { gameID = "pancake", version = 2 }.IsNewer(current));
		Assert.False(new PlinkoGameSettings() { gameID = "tens", version = 2 }.IsNewer(current));
		Assert.False(new PlinkoGameSettings() { gameID = "pancake" }.IsNewer(current));
	}

	[Fact]
	public void LevelsArriveInNumberOrderAndStayFromTheDiskCache()
	{
		PlinkoServer.Instance.Touch();
		LevelManager.Instance.FetchLevels();
		// Waits until all three levels are present; they come sorted by levelNumber as 0, 1, 2.
		StepUntil(() => LevelManager.Instance.GetLevels().Count == 3, 300);
		Assert.Equal(new[] { 0, 1, 2 }, LevelManager.Instance.GetLevels().Select(l => l.levelNumber));
		// The first cell of the level at index 2 is a spinner with direction 1 and speed 90.
		Level.LevelCell spinner = LevelManager.Instance.GetLevelFromIndex(2).cells[0];
		Assert.Equal(1, spinner.rotationalDirection);
		Assert.Equal(90, spinner.rotationalSpeed);

		// With the server stopped and the host reset, the same three levels must load from disk,
		// checked here by objectID.
		m_server.Stop();
		EngineHost.Reset();
		PlinkoServer.Instance.Touch();
		LevelManager.Instance.FetchLevels();
		StepUntil(() => LevelManager.Instance.GetLevels().Count == 3, 300);
		Assert.Equal(new[] { "level_1", "level_2", "level_3" }, LevelManager.Instance.GetLevels().Select(l => l.objectID));
	}

	[Fact]
	public void FailingRequestReachesTheErrorCallback()
	{
		PlinkoServer.Instance.Touch();
		// No player is registered in this test, and the only callback is GetBankFail.
		new BankServer(this).GetBank();
		StepUntil(() => m_calls.Count > 0, 300);
		Assert.Equal(new[] { "GetBankFail" }, m_calls);
	}

	[Fact]
	public void CachedAnswerIsServedWithinItsTimeout()
	{
		RegisterPlayer();
		m_calls.Clear();
		BankServer bank = new BankServer(this);
		bank.GetBank();
		StepUntil(() => m_calls.Contains("GetBankSuccess"), 300);

		m_server.Stop();
		m_calls.Clear();
		// Within a 60 timeout and with the server stopped, the earlier answer is served from
		// cache, with no failure, inside 5 steps.
		bank.GetBank(60);
		EngineHost.Step(5);
		Assert.Equal(new[] { "GetBankCacheSuccess" }, m_calls);

		m_calls.Clear();
		// A timeout of 0 still reports the cached answer first. The network request then fails,
		// giving two callbacks in that order.
		bank.GetBank(0);
		StepUntil(() => m_calls.Count == 2, 300);
		Assert.Equal(new[] { "GetBankCacheSuccess", "GetBankFail" }, m_calls);
	}

	/// <summary>
	/// The explicit interface members only record their names; the payloads are ignored.
	/// </summary>
	void BankServer.IDelegate.GetBankSuccess(ResponseObjectHandler objHandler) { m_calls.Add("GetBankSuccess"); }
	void BankServer.IDelegate.GetBankCacheSuccess(ResponseObjectHandler objHandler) { m_calls.Add("GetBankCacheSuccess"); }
	void BankServer.IDelegate.GetBankFail() { m_calls.Add("GetBankFail"); }
	void BankServer.IDelegate.GetCurrenciesSuccess(List<Currency> currencies) { }
	void BankServer.IDelegate.GetCurrenciesFail() { }
}
