using UI;
using Core.Utils;

public static class PlinkoScreenManager
{
    public enum Screen
    {
        HOME_SCREEN,
        GAME_SCREEN,
        CUSTOMIZATION_SCREEN,
        LEVEL_SELECT_SCREEN,
        FTUE_SCREEN,
        LOADING_SCREEN,
    }

    /// <summary>
    /// Indexed by Screen's integer value, so entries must stay in enum order; LEVEL_SELECT_SCREEN
    /// (3) loads ChallengeMenu. A Screen with no entry here throws IndexOutOfRangeException.
    /// </summary>
    public static string[] ScreenNames = new string[] 
    {
        "Prefabs/Screens/HomeMenu",
        "Prefabs/Screens/GameScreen",
        "Prefabs/Screens/CustomiseScreen",
        "Prefabs/Screens/ChallengeMenu",
        "Prefabs/Screens/FTUEScreen",
        "Prefabs/Screens/LoadingScreen"
    };

    public static UI.Screen PushScreen(Screen screen, bool pushBehind = false)
    {
        string screenName = GetScreenName(screen);
        return ScreenManager.Instance.PushScreen(screenName, pushBehind);
    }

    public static UI.Screen ReplaceScreen(Screen screen, bool pushBehind = false)
    {
        string screenName = GetScreenName(screen);
        return ScreenManager.Instance.ReplaceScreen(screenName, pushBehind);
    }

    public static UI.Screen ReplaceAllScreens(Screen screen)
    {
        string screenName = GetScreenName(screen);
        return ScreenManager.Instance.ReplaceAllScreens(screenName);
    }

    public static void PopScreen()
    {
        ScreenManager.Instance.PopScreen();
    }

    private static string GetScreenName(Screen screen)
    {
        return ScreenNames[(int)screen];
    }
}
