/*
 * Handles the three buttons of the failed-challenge popup. Each button sends a game-over analytics
 * event with its own last argument. It then hands its follow-up to m_xpBar.InterruptBar, so the
 * sound, ad and navigation run inside that callback rather than straight away. Init must run
 * first, since every handler uses the bar it stores.
 */
using UnityEngine;
using Core.Ads;
using Core.Audio;

public class GameOverChallenge : Core.Utils.PopupBase
{
    private XPBar m_xpBar;

    public void Init(XPBar bar)
    {
        m_xpBar = bar;

        // Offers any special offer set for the level-failed location as soon as the popup is set
        // up.
        Core.Utils.MonoSingleton<Evrario.Market.SpecialOfferManager>.Instance.TryShowSpecialOfferAtLocation("location_level_failed", false);
    }

    public void OnQuitPressed()
    {
        Core.Utils.MonoSingleton<GameManager>.Instance.SendGameOverEventAnalytic("failed", "game_over", "home");

        m_xpBar.InterruptBar(() =>
        {
            Core.Utils.MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_BACK);

            // ShowChallengeMenu is the callback given to the interstitial call. Only when that
            // call returns true is the current epoch time in milliseconds stored as the last
            // challenge interstitial time.
            if (Core.Utils.MonoSingleton<AdsManager>.Instance.TryToShowInterstitial("interstitial_game_over_home", Core.Utils.MonoSingleton<GameManager>.Instance.ShowChallengeMenu))
            {
                Core.Utils.MonoSingleton<GameSettingsUtils>.Instance.SetInterstialTimeChallenges(Core.Utils.Date.GetEpochTimeMills());
            }
        }, true);
    }

    public void OnRetryPressed()
    {
        Core.Utils.MonoSingleton<GameManager>.Instance.SendGameOverEventAnalytic("failed", "game_over", "retry");

        m_xpBar.InterruptBar(() =>
        {
            Core.Utils.MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_START);

            if (Core.Utils.MonoSingleton<AdsManager>.Instance.TryToShowInterstitial("interstitial_game_over_retry", Core.Utils.MonoSingleton<GameManager>.Instance.RestartLevel))
            {
                Core.Utils.MonoSingleton<GameSettingsUtils>.Instance.SetInterstialTimeChallenges(Core.Utils.Date.GetEpochTimeMills());
            }
        }, true);
    }

    public void OnCustomisePressed()
    {
        Core.Utils.MonoSingleton<GameManager>.Instance.SendGameOverEventAnalytic("failed", "game_over", "cosmetics");

        m_xpBar.InterruptBar(() =>
        {
            Core.Utils.MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);

            // The customise button shows no interstitial and records no interstitial time; it only
            // pushes the customisation screen.
            PlinkoScreenManager.PushScreen(PlinkoScreenManager.Screen.CUSTOMIZATION_SCREEN, false);
        }, true);
    }
}
