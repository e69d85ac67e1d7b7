using System;
using GameServer;

// Base of the tests that run against the game server stand-in, started in this process on a free port.
public abstract class ServerTest : EngineTest, IDisposable
{
	protected readonly Program m_server = Program.Start(0);

	protected ServerTest()
	{
		Environment.SetEnvironmentVariable("PLINKO_SERVER_URL", "http://127.0.0.1:" + m_server.Port + "/");
	}

	public virtual void Dispose()
	{
		m_server.Stop();
	}
}
