namespace Core.Server
{
	/// <summary>
	/// Named by the scripts' `using Ping = Core.Server.Ping;` so that Ping never means UnityEngine's.
	/// </summary>
	public class Ping
	{
	}
}
