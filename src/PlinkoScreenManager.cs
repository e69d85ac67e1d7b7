/*
 * Maps each game Screen value to a prefab path and a MenuObserver screen id by position. It then
 * pushes or replaces that screen through ScreenManager and tells MenuObserver which screen is
 * current.
 */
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
    /// Indexed by the Screen value, so a new Screen needs a path here and an id in s_screenIDs at
    /// the same position, or the lookup runs past the end of the array.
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

    // The MenuObserver screen of each Screen, in the same order; the FTUE and loading screens have none.
    private static ScreenID[] s_screenIDs = new ScreenID[]
    {
        ScreenID.HOME_SCREEN,
        ScreenID.GAME_SCREEN,
        ScreenID.CUSTOMISE_SCREEN,
        ScreenID.CHALLENGES_SCREEN,
        ScreenID.NONE,
        ScreenID.NONE
    };

    public static UI.Screen PushScreen(Screen screen, bool pushBehind = false)
    {
        string screenName = GetScreenName(screen);
        return Shown(screen, ScreenManager.Instance.PushScreen(screenName, pushBehind));
    }

    public static UI.Screen ReplaceScreen(Screen screen, bool pushBehind = false)
    {
        string screenName = GetScreenName(screen);
        return Shown(screen, ScreenManager.Instance.ReplaceScreen(screenName, pushBehind));
    }

    public static UI.Screen ReplaceAllScreens(Screen screen)
    {
        string screenName = GetScreenName(screen);
        return Shown(screen, ScreenManager.Instance.ReplaceAllScreens(screenName));
    }

    public static void PopScreen()
    {
        ScreenManager.Instance.PopScreen();
    }

    private static string GetScreenName(Screen screen)
    {
        return ScreenNames[(int)screen];
    }

    /// <summary>
    /// Runs after ScreenManager has shown the screen, so MenuObserver is updated only once the
    /// screen exists; for example, FTUE_SCREEN, value 4, sets NONE.
    /// </summary>
    private static UI.Screen Shown(Screen screen, UI.Screen shown)
    {
        MenuObserver.Instance.SetCurrentScreen(s_screenIDs[(int)screen]);
        return shown;
    }
}
