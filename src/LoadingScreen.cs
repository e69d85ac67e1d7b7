/*
 * Startup screen that goes straight to the main menu once the tutorial is complete. Otherwise it
 * plays a spinner and requests levels and game settings, either at once for an authenticated
 * player or after the new-player event. It then calls GameManager.FinishTutorial when settings
 * arrive or after a 3 second timeout, whichever comes first.
 */
using System.Collections;
using UnityEngine;
using Core.Utils;
using UI;

public class LoadingScreen : UI.Screen
{
    private const float WAIT_TIME = 3.0f;

    [SerializeField] private UIAnimator m_loadingSpinngerAnim;

    private IEnumerator FTUECoroutine;

    private const string TICKER_RIPPLE = "TickRipple";

    protected override void Start() {
        base.Start();

        // this only really matters if the game has been closed mid FTUE
        if (!MonoSingleton<SaveHelpers>.Instance.GetTutorialComplete()) {
            m_loadingSpinngerAnim.PlayAnimation(TICKER_RIPPLE, null, 0f, false);

            PlinkoServerEvents.GameSettingsUpdated += HandleRecievedGameSettings;

            // if we already have a valid player skip the new player flow
            if (MonoSingleton<PlayerHandler>.Instance.HasAuthPlayer()) {
                MonoSingleton<LevelManager>.Instance.FetchLevels();
                PlinkoGameSettingsManager.Instance.GetGameSettings();
            }
            else {
                Evrario.Utils.EvrarioEvents.NewPlayer += HandleNewPlayer;
            }

            // if after 3 seconds we still havent got new player flow, move on without it
            FTUECoroutine = TimeOut();
            StartCoroutine(FTUECoroutine);
        }
        else {
            ShowMenu();
        }
    }

    IEnumerator TimeOut() {
        yield return new WaitForSeconds(WAIT_TIME);
        // The timeout reuses the settings handler, so both routes end in the same place.
        HandleRecievedGameSettings();
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        // Both handlers are removed whichever path ran; removing a handler that was never added
        // has no effect.
        PlinkoServerEvents.GameSettingsUpdated -= HandleRecievedGameSettings;
        Evrario.Utils.EvrarioEvents.NewPlayer -= HandleNewPlayer;
    }

    private void HandleRecievedGameSettings() {
        // Stopping the timer keeps settings that arrive within 3 seconds from also triggering the
        // timeout's call.
        CancelTimeOut();
        TryShowFTUE();
    }

    private void CancelTimeOut() {
        if (FTUECoroutine != null) {
            StopCoroutine(FTUECoroutine);
            FTUECoroutine = null;
        }
    }

    void HandleNewPlayer(EvrarioObjects.Player player) {
        MonoSingleton<LevelManager>.Instance.FetchLevels();
        PlinkoGameSettingsManager.Instance.GetGameSettings();
    }

    public void ShowMenu() {
        MonoSingleton<GameManager>.Instance.SetupForMainMenu();
    }

    public void TryShowFTUE() {
        MonoSingleton<GameManager>.Instance.FinishTutorial();
    }
}
