/*
 * Runs the two choices offered at an endless game over: continue after a rewarded video, or accept
 * the game over after a possible interstitial. Each button starts a coroutine that plays the
 * select sound. The coroutine then waits SFX_WAIT_TIME seconds, so every ad, popup or continue
 * comes 0.3 s after the sound.
 */
using Core.Ads;
using System.Collections;
using UnityEngine;

public class GameOverVideoOpportunityMenu : Core.Utils.PopupBase
{
    public const string ENDLESS_CONTINUE_AD_LOCATION = "endless_continue";

    private const float SFX_WAIT_TIME = 0.3f;

    public void OnContinueWithVideoPressed()
    {
        StartCoroutine(OnContinueWithVideoPressedCoroutine());
    }

    private IEnumerator OnContinueWithVideoPressedCoroutine()
    {
        Core.Utils.MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);

        yield return new WaitForSeconds(SFX_WAIT_TIME);

        // With no network, the no-connection popup is shown and the game stays over. When the ad
        // can't be offered for this location, the player continues without watching one.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Core.Utils.PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
        }
        else if (Core.Utils.MonoSingleton<AdsManager>.Instance.CanShowUserRequestedAd(ENDLESS_CONTINUE_AD_LOCATION))
        {
            Core.Utils.MonoSingleton<AdsManager>.Instance.ShowUserRequestedAd((result) =>
            {
                // Only FailedNoInternet stops the continue; Finished and every other result call
                // ContinueFromGameOver alike.
                if (result == AdsManager.VideoResult.Finished)
                {
                    Core.Utils.MonoSingleton<GameManager>.Instance.ContinueFromGameOver();
                }
                else if (result == AdsManager.VideoResult.FailedNoInternet)
                {
                    Core.Utils.PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
                }
                else
                {
                    Core.Utils.MonoSingleton<GameManager>.Instance.ContinueFromGameOver();
                }
            }, ENDLESS_CONTINUE_AD_LOCATION);
        }
        else
        {
            Core.Utils.MonoSingleton<GameManager>.Instance.ContinueFromGameOver();
        }
    }

    public void OnWantsGameOverPressed()
    {
        StartCoroutine(OnWantsGameOverPressedCoroutine());
    }

    private IEnumerator OnWantsGameOverPressedCoroutine()
    {
        Core.Utils.MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);

        yield return new WaitForSeconds(SFX_WAIT_TIME);

        // GameOverNoContinue is the callback given to the interstitial call. When the call returns
        // true, the time is stored in the challenge slot or the endless slot, according to the
        // current game type.
        if (Core.Utils.MonoSingleton<AdsManager>.Instance.TryToShowInterstitial("interstitial_before_game_over", Core.Utils.MonoSingleton<GameManager>.Instance.GameOverNoContinue))
        {
            if (Core.Utils.MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.CHALLENGE)
            {
                Core.Utils.MonoSingleton<GameSettingsUtils>.Instance.SetInterstialTimeChallenges(Core.Utils.Date.GetEpochTimeMills());
            }
            else
            {
                Core.Utils.MonoSingleton<GameSettingsUtils>.Instance.SetInterstialTimeEndless(Core.Utils.Date.GetEpochTimeMills());
            }
        }
        
    }
}
