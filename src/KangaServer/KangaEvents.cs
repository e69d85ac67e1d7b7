using System;
using KangaObjects;

namespace KangaServer
{
	/// <summary>
	/// What the server tells about the player: a new player was made, or it placed the player in
	/// another country.
	/// </summary>
	public static class KangaEvents
	{
		public static event Action ServerRecievedCountryCode;
		public static event Action<Player> NewPlayer;

		public static void SendServerRecievedCountryCodeEvent()
		{
			if (ServerRecievedCountryCode != null)
			{
				ServerRecievedCountryCode();
			}
		}

		public static void SendNewPlayerEvent(Player player)
		{
			if (NewPlayer != null)
			{
				NewPlayer(player);
			}
		}
	}
}
