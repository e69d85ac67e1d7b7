/*
 * Runs a one-time tutorial for the customise button and opens the customise screen when the button
 * is pressed. Start checks a saved flag and the player's level, then spawns the tutorial prefab on
 * the screen canvas after a short delay. m_ftueObject holds that instance, and pressing the button
 * or calling SetFTUEObject replaces or clears it.
 */
using UnityEngine;
using UI;
using Core.Utils;
using Core.Audio;
using Core.Analytics;
using EvrarioObjects;
using Core.XP;

public class CustomiseButton : BaseBehaviour
{
    [SerializeField] GameObject m_ftue;
    [SerializeField] string m_customiseScreenName;
    private const string AUDIO_MENU_SELECT = "MENU_SELECT";

    GameObject m_ftueObject;
    protected override void Start()
    {
        // The flag is saved as soon as the tutorial is scheduled, so a later Start doesn't
        // schedule it again, even if it never appeared.
        bool hasShown = SaveDataManager.GetBool("has_seen_ftue");

        if (m_ftue != null && !hasShown)
        {
            GameSettings settings = MonoSingleton<Evrario.GameSettingsManager>.Instance.GetGameSettings();
            GameSettings.XPSystemSettings xpSettings = settings.xpSystemSettings;

            int level = MonoSingleton<XPManager>.Instance.GetLevel();
            // Example: with forceFTUEAfterXLevels at 3, a level-2 player sees nothing and a
            // level-3 player gets the tutorial.
            if ( level >= xpSettings.forceFTUEAfterXLevels && !hasShown)
            {
                // Trigger FTUE popup
                ShowFTUE();
                SaveDataManager.SetBool("has_seen_ftue", true);
            }
        }
    }

    public void OnCustomisePressed()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AUDIO_MENU_SELECT);
        Dispatcher.SendEvent("cosmetics_pressed");

        // Removes the tutorial overlay before the new screen is pushed, so it doesn't stay on top
        // of it.
        if (m_ftueObject != null)
            Destroy(m_ftueObject);
        MonoSingleton<ScreenManager>.Instance.PushScreen(m_customiseScreenName);
    }

    void ShowFTUE()
    {
        Invoke(ShowFTUEPart2, 0.1f);
    }

    void ShowFTUEPart2()
    {
        Canvas canvas = MonoSingleton<ScreenManager>.Instance.GetCanvas();

        Transform canvasTransform = canvas.transform;

        // The instance is parented to the screen canvas, not to this button, and Init receives
        // both the button and the instance.
        m_ftueObject = Instantiate(m_ftue, canvasTransform);
        CustomiseFTUE ftue = m_ftueObject.GetComponent<CustomiseFTUE>();
        ftue.Init(gameObject, m_ftueObject);
    }

    public void SetFTUEObject(GameObject ftue)
    {
        m_ftueObject = ftue;
    }

    /// <summary>
    /// Unity's overloaded null check also makes this false once the instance has been destroyed.
    /// </summary>
    public bool FTUEIsPlaying()
    {
        return m_ftueObject != null;
    }
}
