using System;
using GameServer;
using UnityEngine;
using Object = UnityEngine.Object;

// Base of the tests that run against the game server stand-in, started in this process on a free port.
public abstract class ServerTest : EngineTest, IDisposable
{
	protected readonly Program m_server = Program.Start(0);

	protected ServerTest()
	{
		Environment.SetEnvironmentVariable("PLINKO_SERVER_URL", "http://127.0.0.1:" + m_server.Port + "/");
	}

	// The game from the bootstrap prefab as example/ starts it; the run before ends as a quit.
	public static void Restart()
	{
		EngineHost.ApplicationQuit();
		EngineHost.Reset();
		ResetStatics();
		Object.Instantiate(Resources.Load<GameObject>("Prefabs/Bootstrap"));
	}

	// The same for a player past the tutorial.
	public static void RestartPastTutorial()
	{
		PlinkoSaveData.Instance.Touch();
		SaveHelpers.Instance.SetTutorialComplete();
		Restart();
	}

	// Steps until the server's settings are in.
	public static void FetchSettings(int frames = 600)
	{
		PlinkoServer.Instance.Touch();
		StepUntil(() => PlinkoGameSettingsManager.Instance.GetGameSettings().version > 0, frames);
	}

	public virtual void Dispose()
	{
		m_server.Stop();
		EngineHost.Reset();
	}
}
