/*
 * Static events that other code can subscribe to, raised when game settings update or when a new
 * player is created; a send with no subscribers does nothing.
 */
using System;

namespace Evrario.Utils
{
	public static class EvrarioEvents
	{
		public static event Action GameSettingsUpdated;
		public static event Action<EvrarioObjects.Player> NewPlayer;

		public static void SendGameSettingsUpdatedEvent()
		{
			GameSettingsUpdated?.Invoke();
		}

		public static void SendNewPlayerEvent(EvrarioObjects.Player player)
		{
			NewPlayer?.Invoke(player);
		}
	}
}
