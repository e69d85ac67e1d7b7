/*
 * Holds a static game-settings-updated event; raising it with no subscribers does nothing.
 */
using UnityEngine;

public class PlinkoServerEvents : MonoBehaviour
{        
    public delegate void GameSettingsUpdatedDelegate();

    public static event GameSettingsUpdatedDelegate GameSettingsUpdated;

    public static void SendGameSettingsUpdatedEvent()
    {
        if (GameSettingsUpdated != null)
        {
            GameSettingsUpdated();
        }
    }
}
