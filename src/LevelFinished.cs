/*
 * Runs the endless-mode game-over popup. Initialise fills the score labels, celebrates a beaten
 * high score, works out the XP award, starts a delayed grant and asks for a special offer, and it
 * must run before any button handler, since they use the XP bar it stores. The retry, quit and
 * customise handlers play a sound, send a game-over analytic and flush any pending XP grant. Each
 * then passes its navigation to the XP bar as a callback, and retry and quit first try an
 * interstitial ad. The stored coroutine handle makes the delayed grant and the flush give the XP
 * at most once between them.
 */
using System.Collections;
using UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Core.Utils;
using Core.Localisation;
using Core.Ads;
using Core.Audio;
using Core.XP;

public class LevelFinished : PopupBase {

    /// <summary>
    /// Seconds the XP grant waits after Initialise, and seconds the retry and quit handlers wait
    /// after their button sound before acting.
    /// </summary>
    const float XP_WAIT_TIME = 0.5f;
    const float SFX_WAIT_TIME = 0.3f;

    /// <summary>
    /// Passed to the ambient cross promotion in GenerateCrossPromotion as its location string.
    /// </summary>
    public const string CROSS_PROMOLOCATION = "endless_game_over";


    [SerializeField] private Text m_currentScore;
    [SerializeField] private Text m_bestScore;
    [SerializeField] private GameObject m_newHighScoreObject;
    [SerializeField] private UI.DoubleXPButton m_doubleXPButton;
    [SerializeField] private GameObject m_crossPromoAmbientContainer;

    [SerializeField] private GameObject m_crossPromoAmbientModel;

    private XPBar m_xpBar;
    private int m_xpToGive;
    /// <summary>
    /// Holds the delayed GiveXP run; it is non-null only while that grant is still waiting, which
    /// CheckXPCoroutine relies on.
    /// </summary>
    private Coroutine m_giveXPCoroutine;


    protected override void Start() {
        base.Start();
        GenerateCrossPromotion();
    }

    public void Initialise(int currentScore, int previousHighScore, XPBar xpBar) {
        // The best label first shows the previous high score and is rewritten with the current
        // score below only when that score is beaten.
        m_bestScore.text = string.Format(TextManager.Get("GameOver.BestScore"), previousHighScore);
        m_currentScore.text = string.Format(TextManager.Get("GameOver.CurrentScore"), currentScore);
        m_xpBar = xpBar;

        // Strictly greater: 120 against 100 counts as a new high score, while 100 against 100 does
        // not.
        if (currentScore > previousHighScore) {

            m_bestScore.text = string.Format(TextManager.Get("GameOver.BestScore"), currentScore);

            StartCoroutine(ShowTopScore());

            // The whole canvas is captured, and the callback hands the image and the score to the
            // share popup.
            SnapShot.TakeCanvasSnapshot((RectTransform)ScreenManager.Instance.GetCanvas().transform, (Texture2D screenShot) => {
                PopupShareMoment.SetScreenShot(screenShot);
                PopupShareMoment.ShowPopup(currentScore, null);
            });

            // update times player has beaten highscore
            int timesBeaten = MonoSingleton<SaveHelpers>.Instance.GetTimesBeaten();
            // For example a stored count of 3 becomes 4, is saved, and TIMES_HIGHSCORE_BEATEN
            // fires with 4 for MenuObserver interests.
            timesBeaten++;
            MonoSingleton<SaveHelpers>.Instance.SetTimesBeaten(timesBeaten);

            MonoSingleton<MenuObserver>.Instance.FireTrigger(MenuObserver.Triggers.TIMES_HIGHSCORE_BEATEN, timesBeaten);
        }

        m_xpToGive = MonoSingleton<LevelManager>.Instance.AwardEndlessXP(currentScore);
        m_doubleXPButton.Config(m_xpToGive, AwardDoubleXp);
        m_giveXPCoroutine = StartCoroutine(GiveXP());

        Evrario.Market.SpecialOfferManager.Instance.TryShowSpecialOfferAtLocation("location_endless_game_over", false);
    }

    IEnumerator GiveXP() {
        yield return new WaitForSeconds(XP_WAIT_TIME);
        // Endless Give XP at End
        if (!MonoSingleton<LevelManager>.Instance.GiveXPDuringGameplay()) {
            MonoSingleton<XPManager>.Instance.GiveXP(m_xpToGive);
        }

        // Clearing the handle marks the grant as done, so a later CheckXPCoroutine call does not
        // give the XP a second time.
        m_giveXPCoroutine = null;
    }

    void AwardDoubleXp(){
    }

    IEnumerator ShowTopScore() {
		yield return new WaitForSeconds(1f);
        m_newHighScoreObject.SetActive(true);
    }


    /// <summary>
    /// Stops the delayed grant if it has not run yet and gives the same XP at once, so leaving
    /// within the 0.5 s delay still awards it.
    /// </summary>
    private void CheckXPCoroutine() {
        if (m_giveXPCoroutine != null) {
            StopCoroutine(m_giveXPCoroutine);
            m_giveXPCoroutine = null;

            // Endless Give XP At End
            if (!MonoSingleton<LevelManager>.Instance.GiveXPDuringGameplay()) {
                MonoSingleton<XPManager>.Instance.GiveXP(m_xpToGive);
            }
        }
    }

    public void OnRetryLevelPressed() {
        StartCoroutine(OnRetryLevelPressedCoroutine());
    }

    IEnumerator OnRetryLevelPressedCoroutine() {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT, (int)AudioManager.Channels.UI_EFFECTS, 1.0f);

        yield return new WaitForSeconds(SFX_WAIT_TIME);

        // Analytics
        GameManager.Instance.SendGameOverEventAnalytic("failed", "game_over", "retry");

        // Any pending XP is granted before the bar is interrupted; the restart then runs as the
        // callback handed to InterruptBar.
        CheckXPCoroutine();

        m_xpBar.InterruptBar(RetryFunc, true);
    }

    private void RetryFunc() {
        // The restart is the ad manager's callback; the endless interstitial time, in epoch
        // milliseconds, is stored only when this call returns true.
        if (MonoSingleton<AdsManager>.Instance.TryToShowInterstitial("interstitial_game_over_retry", MonoSingleton<GameManager>.Instance.RestartLevel)) {
            MonoSingleton<GameSettingsUtils>.Instance.SetInterstialTimeEndless(Core.Utils.Date.GetEpochTimeMills());
        }
    }

    public void OnQuitPressed() {
        StartCoroutine(OnQuitPressedCoroutine());
    }

    IEnumerator OnQuitPressedCoroutine() {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_BACK, (int)AudioManager.Channels.UI_EFFECTS, 1.0f);

        yield return new WaitForSeconds(SFX_WAIT_TIME);

        // Analytics
        GameManager.Instance.SendGameOverEventAnalytic("failed", "game_over", "home");

        CheckXPCoroutine();
        m_xpBar.InterruptBar(QuitFunc, true);
    }

    private void QuitFunc() {
        if (MonoSingleton<AdsManager>.Instance.TryToShowInterstitial("interstitial_game_over_home", MonoSingleton<GameManager>.Instance.PopBackToMainMenu)) {
            MonoSingleton<GameSettingsUtils>.Instance.SetInterstialTimeEndless(Core.Utils.Date.GetEpochTimeMills());
        }
    }

    public void OnCustomisePressed() {
        // Unlike retry and quit, this handler does not wait for the sound before flushing XP and
        // interrupting the bar.
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT, (int)AudioManager.Channels.UI_EFFECTS, 1.0f);

        // Analytics
        GameManager.Instance.SendGameOverEventAnalytic("failed", "game_over", "cosmetics");

        CheckXPCoroutine();
        m_xpBar.InterruptBar(CustomiseFunc, true);
    }

    private void CustomiseFunc() {
        PlinkoScreenManager.PushScreen(PlinkoScreenManager.Screen.CUSTOMIZATION_SCREEN, false);
    }

    private void GenerateCrossPromotion() {
        bool can_show_cross_promotion = MonoSingleton<Evrario.CrossPromotionManager>.Instance.CanShowCrossPromotionAtLocation(CrossPromotionLocations.AMBIENT);
        // A promotion is created only when a model prefab is assigned and the manager allows the
        // ambient location; it is parented under the container.
        if (m_crossPromoAmbientModel != null && can_show_cross_promotion) {
            var ambient_promotion_gameobject = GameObject.Instantiate(m_crossPromoAmbientModel, m_crossPromoAmbientContainer.transform);
            var ambient_promotion = ambient_promotion_gameobject.GetComponent<CrossPromotionAmbient>();
            ambient_promotion.Init(CrossPromotionLocations.AMBIENT, CROSS_PROMOLOCATION, null);
        }
    }
}
