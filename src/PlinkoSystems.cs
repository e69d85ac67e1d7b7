/// <summary>
/// Keep this up to date with our systems!!!
/// </summary>
public class PlinkoSystems
{
    public enum Systems {
        /// <summary>
        /// Later members count on from 33: RATE_APP_MANAGER 34, GAME_SETTINGS 35, MAX_SYSTEMS 36.
        /// </summary>
        PLINKO_SERVER = 33,
        RATE_APP_MANAGER,
        GAME_SETTINGS,
        MAX_SYSTEMS
        }
}
