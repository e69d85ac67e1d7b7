/*
 * Runs one game session as a scene singleton. It builds the gameplay screen, level and peg spawner
 * for an endless run, a challenge level or the first-time tutorial, and tears them down again
 * through RemoveAll. A run's progress lives in one SaveState: SetupForPlayLevel restores it from
 * the endless save JSON or creates it fresh, and SaveProgress refreshes it from the live objects
 * and, in endless mode only, writes it back. A new round starts only after both the cannon and the
 * basket report ready, and the round counter in the save state goes up each time. Game over
 * branches into a delayed continue offer, a level-finished screen or the challenge win/lose menus,
 * each scheduled through one tracked coroutine that the restart and back-navigation methods stop.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Core.Ads;
using Core.Analytics;
using Core.Audio;
using Core.Essentials;
using Core.Facebook;
using Core.UI;
using Core.Utils;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoSingleton<GameManager>
{
    /// <summary>
    /// Seconds waited after a plain endless game over, and after a challenge loss, before the
    /// result menu is created.
    /// </summary>
    private const float GAME_OVER_SCREEN_DISPLAY_DELAY = 1f;
    /// <summary>
    /// Seconds waited after an endless game over before the continue-for-video popup appears.
    /// </summary>
    private const float GAME_OVER_VIDEO_FOR_CONTINUE_DELAY = 0.5f;
    /// <summary>
    /// Wait inside GameOverAfterShowingPegsFall between sending the endless game-over event and
    /// showing the level-finished screen.
    /// </summary>
    private const float GAME_OVER_PEG_FALL_DELAY = 1.5f;

    /// <summary>
    /// Endless play stores its continue flags under this key. They are shared by every endless run
    /// and reset whenever SetupForPlayLevel starts a fresh save state.
    /// </summary>
    public const string ENDLESS_LEVEL_TEMP = "ENDLESS";

    /// <summary>
    /// Set by LoadChallengeLevel and cleared by SetupForPlayLevel. GetAnalyticCurrentLevelID reads
    /// its objectID.
    /// </summary>
    private PlinkoServerObject.Level m_currentChallengeLevelObject = null;
    private GameType m_currentGameType;
    /// <summary>
    /// Key for the per-level continue flags. Only SetupForPlayLevel assigns it; LoadChallengeLevel
    /// leaves whatever value it had.
    /// </summary>
    private string m_CurrentLevel = string.Empty;


    /// <summary>
    /// Serializable so JsonUtility can turn it into the endless save string. Its three sub-states
    /// are passed to the Initialise calls of the screen, level and spawner.
    /// </summary>
    [Serializable]
    public class SaveState
    {
        public Level.SaveState m_levelSaveState;
        public PegSpawner.SaveState m_pegSpawnerSaveState;
        public GameplayScreen.SaveState m_gameplayScreenSaveState;
        /// <summary>
        /// Round counter. A run created with new SaveState() starts at 1, FillFromLevel sets 0 for
        /// challenges, and StartNextRound adds one. Example: a fresh endless run is on round 1 and
        /// reads 3 after two completed rounds.
        /// </summary>
        public int m_currentLevelScore = 1;

        /// <summary>
        /// Builds fresh sub-states from a server level definition for LoadChallengeLevel, so
        /// challenge rounds count from 0 rather than the field's default of 1.
        /// </summary>
        public void FillFromLevel(PlinkoServerObject.Level level)
        {
            m_levelSaveState = new Level.SaveState();
            m_pegSpawnerSaveState = new PegSpawner.SaveState();
            m_gameplayScreenSaveState = new GameplayScreen.SaveState();
            m_currentLevelScore = 0;

            m_levelSaveState.FillFromLevel(level);
            m_pegSpawnerSaveState.FillFromLevel(level);
            m_gameplayScreenSaveState.FillFromLevel(level);
        }
    }

    /// <summary>
    /// SetupForPlayLevel picks FTUE or ENDLESS, and LoadChallengeLevel picks CHALLENGE.
    /// FinishTutorial later replaces FTUE with the mode from the game settings.
    /// </summary>
    public enum GameType
    { 
        ENDLESS,
        CHALLENGE,
        FTUE
    }

    /// <summary>
    /// Parent for every popup created at runtime: pause, rating, tutorial, game-over and result
    /// menus.
    /// </summary>
    [SerializeField] private Canvas m_canvas;
    [SerializeField] private Transform m_levelsRoot;
    [SerializeField] private Transform m_playerRoot;
    /// <summary>
    /// Ball container. RemoveAllBalls destroys its children, and GetBallTransform exposes it.
    /// </summary>
    [SerializeField] private Transform m_ballCont;

    [SerializeField] private GameObject m_prefabHUD;
    [SerializeField] private GameObject m_prefabPauseMenu;
    [SerializeField] private GameObject m_prefabHomeMenu;
    [SerializeField] private GameObject m_prefabChallenge;
    [SerializeField] private GameObject m_prefabGameOverOpportunityMenu;
    [SerializeField] private GameObject m_prefabGameOverChallenge;
    [SerializeField] private GameObject m_prefabChallengeWon;
    [SerializeField] private GameObject m_prefabLevelFinished;
    [SerializeField] private GameObject m_prefabLevel;
    [SerializeField] private GameObject m_prefabTutorial;
    [SerializeField] private PlayerCamera m_playerCamera;
    [SerializeField] private PegSpawner m_pegSpawner;
    [SerializeField] private GameObject m_ratePopUpPrefab = null;

    private HomeMenu m_mainMenu;
    private GameplayScreen m_gameplayScreen;
    private PauseMenu m_pauseMenu;
    private Tutorial m_tutorial;
    private Level m_level;
    private LevelFinished m_levelFinished;
    private GameOverVideoOpportunityMenu m_gameOverVideoOpportunityMenu;
    private GameOverChallenge m_gameOverChallenge;
    private ChallengeWonMenu m_wonChallengeMenu;

    /// <summary>
    /// Read through GetCannonInteractionAllowed, which also blocks while a tutorial exists. Writes
    /// through the setters are ignored while an XP reward is on screen.
    /// </summary>
    private bool m_cannonInteractionAllowed;

    /// <summary>
    /// Best endless round read at the start of a run, before this run's saves overwrite the stored
    /// value. SetupForLevelFinished compares against it.
    /// </summary>
    private int m_previousHighScore;

    /// <summary>
    /// Replaced on every SetupForPlayLevel and LoadChallengeLevel. GetRoundNumber,
    /// IsPowerUpAvailable and SaveProgress read it, so a level must be set up before they are
    /// called.
    /// </summary>
    private SaveState m_saveState;

    /// <summary>
    /// Barrier for starting a round. Each flag is set by its ready method and both are cleared in
    /// StartNextRound and RemoveAll.
    /// </summary>
    private struct NextRoundReady
    {
        public bool m_cannonDone;
        public bool m_basketDone;
    };
    NextRoundReady m_nextRoundReady;

    /// <summary>
    /// Lets SendGameOverEventAnalytic report once per play. It is reset when a level is set up and
    /// set in AddGameOverCommonParams.
    /// </summary>
    private bool m_sentGameOverAnalyticEventForThisPlay;
    /// <summary>
    /// True between the XPRewardOpened and XPRewardClosed events.
    /// </summary>
    private bool m_isXPRewardOnScreen;
    private Core.UI.Screen m_loadingScreen;
    /// <summary>
    /// Pending game-over coroutine, kept so restart and back navigation can stop it before it
    /// creates a menu over the next state.
    /// </summary>
    private Coroutine m_gameOverTimerCoroutine;

    public enum PowerUpType
    {
        CANNON_SHOTGUN,
        CANNON_EXTRA_AIM,
        CANNON_EXPLOSIVE,
        CANNON_LASER,
        BASKET_BUMPER,
        BASKET_XL,
        NO_BUDGE
    };

    /// <summary>
    /// Each subscription made here is removed again in OnDestroy.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        GameEvents.ShowRateApp += HandleShowRateApp;
        GameEvents.PowerUpSelected += HandlePowerUpSelected;
        UIEvents.XPRewardOpened += HandleXPRewardOpen;
        UIEvents.XPRewardClosed += HandleXPRewardClosed;
    }

    protected override void Init()
    {

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameEvents.ShowRateApp -= HandleShowRateApp;
        GameEvents.PowerUpSelected -= HandlePowerUpSelected;
        UIEvents.XPRewardOpened -= HandleXPRewardOpen;
        UIEvents.XPRewardClosed -= HandleXPRewardClosed;
    }

    /// <summary>
    /// Sets the flag before blocking the cannon, so later SetCannonInteractionAllowed calls are
    /// ignored until the reward closes. If the game is already over, the interaction flag is left
    /// as it is.
    /// </summary>
    private void HandleXPRewardOpen()
    {
        m_isXPRewardOnScreen = true;
        if (!Instance.IsGameOver())
        {
            m_cannonInteractionAllowed = false;
        }
    }

    /// <summary>
    /// Clears the guard, then re-enables the cannon directly unless the game is over.
    /// </summary>
    private void HandleXPRewardClosed()
    {
        m_isXPRewardOnScreen = false;
        if (!Instance.IsGameOver())
        {
            m_cannonInteractionAllowed = true;
        }
    }

    /// <summary>
    /// The popup is parented to the canvas with worldPositionStays false, so it takes the canvas
    /// layout instead of keeping its prefab world transform.
    /// </summary>
    private void HandleShowRateApp()
    {
        GameObject ratePopUp = Instantiate(m_ratePopUpPrefab);
        RatingWidget rate = ratePopUp.GetComponent<RatingWidget>();
        ratePopUp.transform.SetParent(m_canvas.transform, false);
        rate.Init();
    }

    /// <summary>
    /// The description popup appears only while the save data says that power-up's FTUE has not
    /// been seen.
    /// </summary>
    public void HandlePowerUpSelected(PowerUpType powerUp)
    {
        if (!SaveHelpers.Instance.GetHasSeenPowerUpFTUE(powerUp))
        {
            FTUEManager.Instance.CreatePowerUpDescFTUE(powerUp);
        }
    }

    public void ShowSplashScreen()
    {
        PlinkoScreenManager.PushScreen(PlinkoScreenManager.Screen.LOADING_SCREEN);
    }

    private void InitFTUE(bool isChallengeMainGameMode)
    {
        Instance.InitFTUELevel(isChallengeMainGameMode);
    }

    public void PlayFromHome()
    {
        SetupForPlayLevel();
    }

    /// <summary>
    /// Without challenge mode this runs the endless setup flagged as FTUE. With challenge mode it
    /// selects index 0 and loads that first challenge. LoadChallengeLevel sets CHALLENGE, so the
    /// final assignment makes the type FTUE in both branches.
    /// </summary>
    public void InitFTUELevel(bool isChallengeMainGameMode)
    {
        if(!isChallengeMainGameMode)
        {
            SetupForPlayLevel(true);
        }
        else
        {
            LevelManager.Instance.SetCurrentLevel(0);

            LoadChallengeLevel(LevelManager.Instance.GetLevelFromIndex(0));
        }

        m_currentGameType = GameType.FTUE;
    }

    public GameType GetGameType()
    {
        return m_currentGameType;
    }

    public void RestartLevel()
    {
        // Clears the spawner's game-over flag and stops any pending game-over coroutine, so a
        // delayed menu cannot appear over the restarted level.
        m_pegSpawner.SetGameOver(false);
        if (m_gameOverTimerCoroutine != null)
        {
            StopCoroutine(m_gameOverTimerCoroutine);
            m_gameOverTimerCoroutine = null;
        }
        // Clearing the endless save makes SetupForPlayLevel build a fresh run instead of resuming.
        // Any type other than ENDLESS, FTUE included, reloads the challenge at LevelManager's
        // current index.
        if (m_currentGameType == GameType.ENDLESS)
        {
            SaveHelpers.Instance.ClearEndlessSaveLevel();
            SetupForPlayLevel();
        }
        else
        {
            LoadChallengeLevel(LevelManager.Instance.GetLevels()[LevelManager.Instance.GetCurrentLevel()]);
        }
        // Re-enabled after the reload, still subject to the XP-reward guard.
        SetCannonInteractionAllowed(true);
    }

    public void PopBackToMainMenu()
    {
        // Stops the pending game-over coroutine so its menu is not created over the home screen.
        if (m_gameOverTimerCoroutine != null)
        {
            StopCoroutine(m_gameOverTimerCoroutine);
            m_gameOverTimerCoroutine = null;
        }
        SetupForMainMenu();
    }

    public void PopBackToChallenge()
    {
        // Stops the pending game-over coroutine, then clears level objects and balls before
        // switching to level select.
        if (m_gameOverTimerCoroutine != null)
        {
            StopCoroutine(m_gameOverTimerCoroutine);
            m_gameOverTimerCoroutine = null;
        }
        RemoveAll();
        RemoveAllBalls();
        PlinkoScreenManager.ReplaceScreen(PlinkoScreenManager.Screen.LEVEL_SELECT_SCREEN);
    }

    public bool IsTouchDownPositionOnAnyCanvasButton(Vector2 touchPos)
    {
        // Returns false when no gameplay screen exists yet.
        return m_gameplayScreen != null && m_gameplayScreen.IsTouchDownPositionOnButton(touchPos);
    }

    public void PauseGame()
    {
        // Pausing sets time scale 0 and creates the menu once; calls while the menu exists do
        // nothing. IsPaused depends on this menu, and RemoveAll destroys it and restores time
        // scale.
        if (m_pauseMenu == null)
        {
            Time.timeScale = 0f;
            GameObject pauseGO = Instantiate(m_prefabPauseMenu);
            pauseGO.transform.SetParent(m_canvas.transform, false);
            m_pauseMenu = pauseGO.GetComponent<PauseMenu>();
            m_pauseMenu.Init();
            GameEvents.SendInGamePausedEvent(true);
        }
    }

    public bool IsPaused()
    {
        return m_pauseMenu != null;
    }

    public void UnPauseGame()
    {
        // Does nothing unless a pause menu exists, so the paused event with false is sent at most
        // once per pause.
        if (m_pauseMenu != null)
        {
            Time.timeScale = 1f;
            Destroy(m_pauseMenu.gameObject);
            m_pauseMenu = null;
            GameEvents.SendInGamePausedEvent(false);
        }
    }

    public void AwardNewGameBall()
    {
        m_level.AwardNewGameBall();
    }

    /// <summary>
    /// Like SetCannonInteractionAllowed, but keeps interaction off if the current cannon has
    /// already fired, so leaving the pause menu cannot re-enable it mid-shot. Needs a loaded level.
    /// </summary>
    public void SetCannonInteractionAllowedFromPause(bool allow)
    {
        if (!m_isXPRewardOnScreen)
        {
            CannonController cannonController = m_level.GetCannonController();
            Cannon cannonObj = cannonController.GetCurrentCannon();
            if (cannonObj.GetHasCannonFired())
            {
                m_cannonInteractionAllowed = false;
            }
            else
            {
                m_cannonInteractionAllowed = allow;
            }
        }
    }

    public void SetCannonInteractionAllowed(bool allow)
    {
        if (!m_isXPRewardOnScreen)
        {
            m_cannonInteractionAllowed = allow;
        }
    }

    /// <summary>
    /// Cannon half of the round barrier. The round starts once the basket has also reported, in
    /// either order.
    /// </summary>
    public void CannonReadyForNextRoundStart()
    {
        m_nextRoundReady.m_cannonDone = true;

        CheckForNextRoundStart();
    }

    /// <summary>
    /// True only when alwaysOn is set and either the round has reached the configured minimum or
    /// the power-up FTUE has been seen. Example: with a minimum of 5, round 3 and the FTUE unseen
    /// give false, and round 5 gives true.
    /// </summary>
    public bool IsPowerUpAlwaysOn()
    {
        PlinkoServerObject.PlinkoGameSettings settings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        bool alwaysOn = settings.powerUpSettings.alwaysOn;
        bool onMinRound = Instance.GetRoundNumber() >= settings.powerUpSettings.minRoundForPowerUpAlwaysOn;
        bool powerUpFTUE = SaveHelpers.Instance.GetHasSeenPowerUpFTUE();

        if (alwaysOn && ((onMinRound || powerUpFTUE)))
        {
            return true;
        }
        return false;
    }

    public void BasketReadyForNextRoundStart()
    {
        m_nextRoundReady.m_basketDone = true;

        CheckForNextRoundStart();
    }

    private void CheckForNextRoundStart()
    {
        if (m_nextRoundReady.m_cannonDone && m_nextRoundReady.m_basketDone)
        {
            StartNextRound();
        }
    }

    /// <summary>
    /// The spawner always advances, and both barrier flags are cleared so the next round again
    /// needs both reports. While a level-finished screen exists, the round counter, level and
    /// screen are not advanced.
    /// </summary>
    private void StartNextRound()
    {
        m_pegSpawner.StartNextRound();

        m_nextRoundReady.m_basketDone = false;
        m_nextRoundReady.m_cannonDone = false;

        if (m_levelFinished == null)
        {
            ++m_saveState.m_currentLevelScore;
            m_level.StartNextRound();
            m_gameplayScreen.StartNextRound();
        }

        // Runs every round; TryShowPegDeathFTUE itself decides whether to show anything.
        TryShowPegDeathFTUE();
    }

    /// <summary>
    /// Start of each round is a point where progress is snapshotted.
    /// </summary>
    public void NextRoundStarted()
    {
        SaveProgress();
    }

    /// <summary>
    /// Acquiring a power-up is also saved at once.
    /// </summary>
    public void PowerUpAcquired()
    {
        SaveProgress();
    }

    public void SaveProgress()
    {
        // Regenerates all three sub-states from the live level, spawner and screen, so all three
        // must exist. Challenge and FTUE snapshots stay in memory only.
        m_saveState.m_levelSaveState = m_level.GenerateSaveState();
        m_saveState.m_pegSpawnerSaveState = m_pegSpawner.GenerateSaveState();
        m_saveState.m_gameplayScreenSaveState = m_gameplayScreen.GenerateSaveState();

        if (GameManager.Instance.GetGameType() == GameType.ENDLESS)
        {
            // Records the round reached on every save, which is also why SetupForLevelFinished
            // compares against m_previousHighScore, not this value, after the run ends.
            SaveHelpers.Instance.SetHighestEndlessLevel(m_saveState.m_currentLevelScore);
            string json = JsonUtility.ToJson(m_saveState);
            SaveHelpers.Instance.PerformEndlessSaveLevel(json);
        }
    }

    public int GetRoundNumber()
    {
        // Valid only after a level setup has created m_saveState.
        return m_saveState.m_currentLevelScore;
    }

    public CannonController.CannonType GetCannonType()
    {
        return m_level.GetCannonType();
    }

    public Transform GetCanvasTransform()
    {
        return m_canvas.transform;
    }

    public bool GetCannonInteractionAllowed()
    {
        // A live tutorial blocks the cannon whatever the flag says.
        return m_cannonInteractionAllowed && m_tutorial == null;
    }

    public bool IsTutorialOn()
    {
        return m_tutorial != null;
    }

    public bool CanShowPowerUpButton()
    {
        // The power-up button is offered only when no other power-up is running: normal cannon,
        // no-budge off and normal basket.
        bool isCannonNormal = GetCannonType() == CannonController.CannonType.NORMAL;
        bool isNoBudgeActive = m_pegSpawner.IsNoBudgeActive();
        bool isBasketNormal = m_level.GetBasketController().GetBasketType() == BasketController.BasketType.NORMAL;

        // only enable powerup if not in some other power up type
        return isCannonNormal && !isNoBudgeActive && isBasketNormal;
    }

    public void GameOver()
    {
        // The continue offer needs an available "endless_continue" ad and no earlier offer for
        // this level key. SetupForGameOverContinueOpportunity records the offer, so each key gets
        // one offer until a fresh run resets it.
        if (AdsManager.Instance.CanShowUserRequestedAd("endless_continue") && !SaveHelpers.Instance.GetContinueOfferedForLevel(m_CurrentLevel))
        {
            m_gameOverTimerCoroutine = StartCoroutine(WaitToShowGameOverContinue());
        }
        else
        {
            // Without the offer, the game-over event and interstitial counter are sent here. On
            // the continue path they wait until GameOverNoContinue.
            GameEvents.SendEndlessGameOver();
            SaveHelpers.Instance.SetEndlessGamesSinceInterstitial(SaveHelpers.Instance.GetEndlessGamesSinceInterstitial() + 1);
            m_gameOverTimerCoroutine = StartCoroutine(ShowLevelFinishedScreen());
        }
    }

    private void InterstitialStartedShow()
    {
        // Stores the interstitial time in epoch milliseconds only for challenge play.
        if (GameManager.Instance.GetGameType() == GameManager.GameType.CHALLENGE)
        {
            GameSettingsUtils.Instance.SetInterstialTimeChallenges(Date.GetEpochTimeMills());
        }
    }

    public void GameOverChallengeMode(bool win)
    {
        // The event and the challenge interstitial counter are sent before branching, so wins and
        // losses both count.
        GameEvents.SendChallengeGameOver(win);
        SaveHelpers.Instance.SetChallengeGamesSinceInterstitial(SaveHelpers.Instance.GetChallengeGamesSinceInterstitial() + 1);

        Instance.SetCannonInteractionAllowed(false);

        if (win)
        {
            // On a win the spawner is marked game over and the win menu appears at once. The
            // lifetime TIMES_BEATEN_CHALLENGES count is raised and passed to the
            // COMPLETED_CHALLENGE trigger.
            m_pegSpawner.SetGameOver(true);
            AudioManager.Instance.PlayOneShot(AudioClips.INGAME_YOUWIN);
            ShowWonChallenge();

            int timesBeaten = SaveDataManager.GetInt("TIMES_BEATEN_CHALLENGES", 0);
            timesBeaten++;
            SaveDataManager.SetInt("TIMES_BEATEN_CHALLENGES", timesBeaten);
            MenuObserver.Instance.FireTrigger(MenuObserver.Triggers.COMPLETED_CHALLENGE, timesBeaten);

        }
        else
        {
            AudioManager.Instance.PlayOneShot(AudioClips.INGAME_YOULOSE);
            // A loss shows its menu after the delay through the tracked coroutine, so restart or
            // back navigation can cancel it.
            m_gameOverTimerCoroutine = StartCoroutine(WaitAndShowMenu(GAME_OVER_SCREEN_DISPLAY_DELAY));
        }
    }

    IEnumerator WaitAndShowMenu(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        ShowGameOverChallenge();
    }

    private void ShowWonChallenge()
    {
        // Both challenge result menus receive the gameplay screen's XP bar, which is then drawn on
        // top of them.
        GameObject wonGO = Instantiate(m_prefabChallengeWon);
        wonGO.transform.SetParent(m_canvas.transform, false);
        m_wonChallengeMenu = wonGO.GetComponent<ChallengeWonMenu>();
        m_wonChallengeMenu.Init(m_gameplayScreen.GetXPBar());
        m_gameplayScreen.ShowXPBarOnTop();
    }

    private void ShowGameOverChallenge()
    {
        GameObject gameOverGo = Instantiate(m_prefabGameOverChallenge);
        gameOverGo.transform.SetParent(m_canvas.transform, false);
        m_gameOverChallenge = gameOverGo.GetComponent<GameOverChallenge>();
        m_gameOverChallenge.Init(m_gameplayScreen.GetXPBar());
        m_gameplayScreen.ShowXPBarOnTop();
    }

    public void GameOverNoContinue()
    {
        // Declining the continue removes the popup, then finishes the endless game through the
        // peg-fall coroutine.
        if (m_gameOverVideoOpportunityMenu != null)
        {
            Destroy(m_gameOverVideoOpportunityMenu.gameObject);
            m_gameOverVideoOpportunityMenu = null;
        }

        m_gameOverTimerCoroutine = StartCoroutine(GameOverAfterShowingPegsFall());
    }

    IEnumerator GameOverAfterShowingPegsFall()
    {
        // Sent before the wait, so listeners get the event even if restart or back navigation
        // stops the coroutine during the delay.
        GameEvents.SendEndlessGameOver();
        SaveHelpers.Instance.SetEndlessGamesSinceInterstitial(SaveHelpers.Instance.GetEndlessGamesSinceInterstitial() + 1);
        yield return new WaitForSeconds(GAME_OVER_PEG_FALL_DELAY);
        SetupForLevelFinished();
        m_gameplayScreen.ShowXPBarOnTopOfUI();
    }

    public void ContinueFromGameOver()
    {
        // Accepting the continue stores the Used_Continue_ flag under the level key, which the
        // analytics report as last_chance_used. The level and spawner then resume, and no
        // interstitial count is added.
        if (m_gameOverVideoOpportunityMenu != null)
        {
            Destroy(m_gameOverVideoOpportunityMenu.gameObject);
            m_gameOverVideoOpportunityMenu = null;
        }

        SaveDataManager.SetBool("Used_Continue_", m_CurrentLevel, true);
        m_level.ContinueFromGameOver();
        m_pegSpawner.ContinueFromGameOver();
    }

    public void FinishTutorial()
    {
        // Order matters: the completion flag and game type are set first, so RestartLevel loads a
        // challenge or a fresh endless run with them. RemoveAll inside RestartLevel destroys the
        // old tutorial, so the check below only meets one created during that restart.
        SaveHelpers.Instance.SetTutorialComplete();

        PlinkoServerObject.PlinkoGameSettings settings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        if (settings.isChallengeMainGameMode)
        {
            SaveHelpers.Instance.SetViewedChallengeFTUE();
            m_currentGameType = GameType.CHALLENGE;
        }else
        {
            m_currentGameType = GameType.ENDLESS;
        }

        RestartLevel();

        if (m_tutorial != null)
        {
            Destroy(m_tutorial.gameObject);
        }

        string choice = "none";

        m_gameplayScreen.TryShowFirstRoundsFTUE();

        Dispatcher.SendEvent("tutorial_played", "type", choice);

        // Runs after RestartLevel, so the new run's m_previousHighScore was read before this
        // clear.
        SaveHelpers.Instance.ClearEndlessHighscore();
        // Banner ads are enabled only when the device is not flagged as slow.
        AdsManager.Instance.EnableBannerAds(!SlowDeviceCheck.IsSlowDevice());
    }

    public void SetTutorialToNull()
    {
        // Lets the tutorial drop its own reference; afterwards IsTutorialOn and
        // GetCannonInteractionAllowed no longer see a tutorial.
        m_tutorial = null;
    }

    public Level GetLevel()
    {
        return m_level;
    }

    public Canvas GetCanvas()
    {
        return m_canvas;
    }

    public void ShowChallengeMenu()
    {
        // Clears level objects and balls before replacing every screen with level select.
        RemoveAll();
        RemoveAllBalls();
        PlinkoScreenManager.ReplaceAllScreens(PlinkoScreenManager.Screen.LEVEL_SELECT_SCREEN);
    }

    public void SetupForMainMenu()
    {
        // Clears level objects and balls before replacing the current screen with home.
        RemoveAll();
        RemoveAllBalls();
        PlinkoScreenManager.ReplaceScreen(PlinkoScreenManager.Screen.HOME_SCREEN);
    }

    private IEnumerator ShowLevelFinishedScreen()
    {
        yield return new WaitForSeconds(GAME_OVER_SCREEN_DISPLAY_DELAY);
        SetupForLevelFinished();
    }

    private void SetupForLevelFinished()
    {
        // Time scale is restored before the finished screen, which shows this run's round and the
        // pre-run best.
        Time.timeScale = 1f;
        GameObject levelFinishedGO = Instantiate(m_prefabLevelFinished);
        levelFinishedGO.transform.SetParent(m_canvas.transform, false);
        m_levelFinished = levelFinishedGO.GetComponent<LevelFinished>();
        m_levelFinished.Initialise(m_saveState.m_currentLevelScore, m_previousHighScore, m_gameplayScreen.GetXPBar());
        // Runs before the leaderboard check below, so that check compares the round number with
        // m_previousHighScore (the best from before the run), not the value just stored.
        SaveHelpers.Instance.SetHighestEndlessLevel(m_saveState.m_currentLevelScore);
        m_gameplayScreen.ShowXPBarOnTopOfUI();

        // Posts to the leaderboard only in endless mode when logged in and the run beat the
        // pre-run best. Example: with a best of 12, round 15 posts 15 and round 12 posts nothing.
        if (GameManager.Instance.GetGameType() == GameType.ENDLESS && 
            FacebookHelper.IsLoggedIn() &&
            GetRoundNumber() > m_previousHighScore)
        {
            FacebookHelper.PostLeaderboardScore(GetRoundNumber());
        }
        if (GameManager.Instance.GetGameType() == GameType.ENDLESS)
        {
            // Clearing the endless save here makes the next endless start a fresh run.
            SaveHelpers.Instance.ClearEndlessSaveLevel();
        }
    }

    IEnumerator WaitToShowGameOverContinue()
    {
        yield return new WaitForSeconds(GAME_OVER_VIDEO_FOR_CONTINUE_DELAY);
        SetupForGameOverContinueOpportunity();
    }

    private void SetupForGameOverContinueOpportunity()
    {
        // The offer is recorded before the popup is created, so a later GameOver with the same key
        // goes straight to the finished screen.
        SaveHelpers.Instance.SetContinueOfferedForLevel(m_CurrentLevel, true);

        GameObject continuePopupGO = Instantiate(m_prefabGameOverOpportunityMenu);
        continuePopupGO.transform.SetParent(m_canvas.transform, false);
        m_gameOverVideoOpportunityMenu = continuePopupGO.GetComponent<GameOverVideoOpportunityMenu>();
    }
    
    private void SetupForPlayLevel(bool isFTUE = false)
    {
        // The level key, challenge object and analytics guard are reset first.
        if (isFTUE)
        {
            m_currentGameType = GameType.FTUE;
        }else
        {
            m_currentGameType = GameType.ENDLESS;
        }
        m_CurrentLevel = ENDLESS_LEVEL_TEMP;
        m_currentChallengeLevelObject = null;
        m_sentGameOverAnalyticEventForThisPlay = false;

        Time.timeScale = 1f;
        // The stored best is read before this run's SaveProgress calls overwrite it.
        m_previousHighScore = SaveHelpers.Instance.GetHighestEndlessLevel();
        RemoveAll();
        m_cannonInteractionAllowed = true;
        m_pegSpawner.SetGameOver(false);

        Core.UI.Screen screen = PlinkoScreenManager.ReplaceAllScreens(PlinkoScreenManager.Screen.GAME_SCREEN);
        m_gameplayScreen = screen.GetComponent<GameplayScreen>();

        // With no completed tutorial the full FTUE runs on a fresh state. Otherwise saved JSON is
        // resumed if present, or else a fresh state starts with the optional simple FTUE.
        m_saveState = null;

        if (!SaveHelpers.Instance.GetTutorialComplete())
        {
            ShowFTUE();
        }
        else
        {
            string saveStateStr = SaveHelpers.Instance.GetEndlessSave();
            if (!string.IsNullOrEmpty(saveStateStr))
            {
                // The restored JSON replaces the whole state, including the round counter.
                m_saveState = JsonUtility.FromJson<SaveState>(saveStateStr);
            }
            else
            {
                TryShowSimpleFTUE();
            }
        }

        if(m_saveState == null)
        {
            // A fresh run resets the session duration, power-up count and both continue flags for
            // the endless key. Its three sub-state fields are still null when passed to
            // Initialise, and the round counter starts at 1.
            SaveDataManager.SetLong("SESSION_SAVED_PLAYING_DURATION", 0);
            SaveDataManager.SetInt("POWERUPS_USED_COUNT", 0);
            m_saveState = new SaveState();

            SaveDataManager.SetBool("Used_Continue_", m_CurrentLevel, false);
            SaveHelpers.Instance.SetContinueOfferedForLevel(m_CurrentLevel, false);
        }

        m_gameplayScreen.Initialise(m_saveState.m_gameplayScreenSaveState);
        CreateLevel();
        m_level.Initialise(m_saveState.m_levelSaveState);
        m_pegSpawner.Initialise(m_saveState.m_pegSpawnerSaveState);
        // HUD positions are set after the level exists, because they come from its world marker.
        m_gameplayScreen.SetupHUDPositions(m_level.GetWorldHUDMarkerPosition());

        // Saving at once writes a new endless run to storage before any round is played.
        SaveProgress();
    }

    private void TryShowSimpleFTUE()
    {
        PlinkoServerObject.PlinkoGameSettings settings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        PlinkoServerObject.PlinkoGameSettings.FTUESettings ftueSettings = settings.ftueSettings;

        // The simple in-game FTUE is shown only when the settings flag is on. It is tried only
        // when no endless save exists.
        if (ftueSettings.simpleFTUEAlwaysOn)
        {
            ShowFTUE(true);
        }
    }

    private void ShowFTUE(bool inGame = false)
    {
        GameObject tutorialGO = Instantiate(m_prefabTutorial);
        tutorialGO.transform.SetParent(m_canvas.transform, false);
        m_tutorial = tutorialGO.GetComponent<Tutorial>();
        // inGame selects the short in-game FTUE; otherwise Config starts the full tutorial.
        if (inGame)
        {
            m_tutorial.PlayInGameFTUE();
        }
        else
        {
            m_tutorial.Config();
        }
    }

    public void LoadChallengeLevel(PlinkoServerObject.Level level)
    {
        // Mirrors SetupForPlayLevel but never reads or writes the endless save, and leaves
        // m_CurrentLevel and m_previousHighScore unchanged.
        m_currentGameType = GameType.CHALLENGE;

        m_currentChallengeLevelObject = level;
        m_sentGameOverAnalyticEventForThisPlay = false;

        Time.timeScale = 1f;
        RemoveAll();
        m_cannonInteractionAllowed = true;
        m_pegSpawner.SetGameOver(false);

        Core.UI.Screen screen = PlinkoScreenManager.ReplaceAllScreens(PlinkoScreenManager.Screen.GAME_SCREEN);
        m_gameplayScreen = screen.GetComponent<GameplayScreen>();

        // The level is created before the state is filled. FillFromLevel then builds every
        // sub-state from the server definition, so the round counter starts at 0.
        CreateLevel();

        m_saveState = new SaveState();

        if (!SaveHelpers.Instance.GetTutorialComplete())
        {
            ShowFTUE();
        }

        m_saveState.FillFromLevel(level);

        m_gameplayScreen.Initialise(m_saveState.m_gameplayScreenSaveState);
        m_level.Initialise(m_saveState.m_levelSaveState);
        m_pegSpawner.Initialise(m_saveState.m_pegSpawnerSaveState);
        m_gameplayScreen.SetupHUDPositions(m_level.GetWorldHUDMarkerPosition());
    }

    private void CreateLevel()
    {
        // Overwrites m_level without destroying the old one; every caller runs RemoveAll first.
        GameObject levelGO = Instantiate(m_prefabLevel);
        levelGO.transform.SetParent(m_levelsRoot);
        m_level = levelGO.GetComponent<Level>();
    }

    private void RemoveAllBalls()
    {
        // Destroy takes effect at the end of the frame, so the child list stays intact while this
        // loop walks it.
        foreach (Transform child in m_ballCont.transform)
        {
            Destroy(child.gameObject);
        }
    }
    public bool IsGameOver()
    {
        // Game-over state lives on the spawner, which RestartLevel, challenge wins and level setup
        // update.
        return m_pegSpawner.IsGameOver();
    }

    public void TryShowPegDeathFTUE()
    {
        PlinkoServerObject.PlinkoGameSettings settings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        PlinkoServerObject.PlinkoGameSettings.FTUESettings ftueSettings = settings.ftueSettings;

        // The death-line FTUE needs the settings flag, an unseen save flag and at least one peg in
        // the top row.
        if (ftueSettings.showDeathLineFTUE && !SaveHelpers.Instance.GetHasSeenDeathLineFTUE())
        {
            List < GameObject > pegs = m_pegSpawner.GetPegFromTopRow();
            if(pegs != null && pegs.Count >= 1)
            {
                FTUEManager.Instance.CreateDeathLineFTUE(pegs);
            }
        }
    }

    private void RemoveAll()
    {

        // Each runtime object is destroyed and its field nulled, so checks such as IsPaused and
        // IsTutorialOn reflect the cleared state. The gameplay screen and m_saveState are left for
        // the caller to replace.
        if (m_mainMenu != null)
        {
            Destroy(m_mainMenu.gameObject);
            m_mainMenu = null;
        }
        if (m_level != null)
        {
            Destroy(m_level.gameObject);
            m_level = null;
        }

        if (m_levelFinished != null)
        {
            Destroy(m_levelFinished.gameObject);
            m_levelFinished = null;
        }

        if (m_tutorial != null)
        {
            Destroy(m_tutorial.gameObject);
            m_tutorial = null;
        }

        if (m_pauseMenu != null)
        {
            Destroy(m_pauseMenu.gameObject);
            m_pauseMenu = null;
        }

        if (m_gameOverVideoOpportunityMenu != null)
        {
            Destroy(m_gameOverVideoOpportunityMenu.gameObject);
            m_gameOverVideoOpportunityMenu = null;
        }

        if (m_gameOverChallenge != null)
        {
            Destroy(m_gameOverChallenge.gameObject);
            m_gameOverChallenge = null;
        }

        if (m_wonChallengeMenu != null)
        {
            Destroy(m_wonChallengeMenu.gameObject);
            m_wonChallengeMenu = null;
        }

        RemoveAllBalls();
        // Also resets the spawner, the round barrier and the time scale, so a new level starts
        // unpaused with no half-finished round.
        m_pegSpawner.Reset();
        m_nextRoundReady.m_basketDone = false;
        m_nextRoundReady.m_cannonDone = false;
        UnityEngine.Time.timeScale = 1f;
    }

    public Transform GetBallTransform()
    {
        return m_ballCont;
    }

    public bool IsPowerUpAvailable()
    {
        // Needs a save state whose gameplay-screen sub-state is set.
        return m_saveState.m_gameplayScreenSaveState.m_powerUpAvailable;
    }

    public string GetAnalyticCurrentLevelID()
    {
        // Returns "endless" for endless play and the challenge objectID otherwise, FTUE with a
        // loaded challenge included. Without either, it returns an error string.
        if (m_currentGameType == GameType.ENDLESS)
        {
            return "endless";
        }
        else if (m_currentChallengeLevelObject != null)
        {
            return m_currentChallengeLevelObject.objectID;
        }

        return "error: m_currentChallengeLevelObject not set";
    }

    public void SaveEndlessPlayDurationIfRequired()
    {
        if (m_gameplayScreen != null)
        {
            m_gameplayScreen.SaveDurationOnPause();
        }
    }

    public void SendGameOverEventAnalytic(string status, string cause, string nextOption)
    {
        // Only the first call per play sends anything; the flag set in AddGameOverCommonParams
        // blocks later calls until the next level setup. FTUE plays use the challenge event.
        if (!m_sentGameOverAnalyticEventForThisPlay)
        {
            if (m_currentGameType == GameType.ENDLESS)
            {
                SendGameOverEndlessAnalytic(status, cause, nextOption);
            }
            else
            {
                SendGameOverChallengeAnalytic(status, cause, nextOption);
            }
        }
    }

    private void SendGameOverEndlessAnalytic(string status, string cause, string nextOption)
    {
        List<Dispatcher.Param> paramsList = new List<Dispatcher.Param>();

        AddGameOverCommonParams(paramsList, status, cause, nextOption);

        // last_chance_used is 1 once ContinueFromGameOver has stored the flag under this level
        // key.
        bool isContinueOn = SaveDataManager.GetBool("Used_Continue_", m_CurrentLevel, false);
        int powerupsUsed = SaveDataManager.GetInt("POWERUPS_USED_COUNT", 0);
        paramsList.Add(new Dispatcher.Param("powerups_used", powerupsUsed));
        paramsList.Add(new Dispatcher.Param("level_reached", GetRoundNumber()));
        paramsList.Add(new Dispatcher.Param("last_chance_used", isContinueOn ? 1 : 0));

        Dispatcher.SendEvent("ballblast_endless_stats", paramsList.ToArray());
    }

    private void SendGameOverChallengeAnalytic(string status, string cause, string nextOption)
    {
        List<Dispatcher.Param> paramsList = new List<Dispatcher.Param>();

        AddGameOverCommonParams(paramsList, status, cause, nextOption);

        paramsList.Add(new Dispatcher.Param("level_id", GetAnalyticCurrentLevelID()));
        paramsList.Add(new Dispatcher.Param("level_number", m_currentGameType != GameType.ENDLESS ?
                LevelManager.Instance.GetCurrentLevel() : -1));

        Dispatcher.SendEvent("ballblast_adventure_stats", paramsList.ToArray());
    }

    private void AddGameOverCommonParams(List<Dispatcher.Param> paramsList, string status, string cause, string nextOption)
    {
        int totalBlocks = m_pegSpawner.GetNumberOfPegs();
        int totalBlocksValue = m_pegSpawner.GetTotalValueOfAllPegs();

        CannonThemeAccessor cannnonTheme = (CannonThemeAccessor)InventoryItemThemeManager.Instance.GetCurrentlyEquippeditemFromCatagory("cannon");
        BackgroundThemeAccessor backgroundTheme = (BackgroundThemeAccessor)InventoryItemThemeManager.Instance.GetCurrentlyEquippeditemFromCatagory("background");
        BallThemeAccessor ballTheme = (BallThemeAccessor)InventoryItemThemeManager.Instance.GetCurrentlyEquippeditemFromCatagory("ball");

        // The playing duration is divided by 1000 and truncated, so 65432 becomes 65.
        paramsList.Add(new Dispatcher.Param("time_spent", (int)(m_gameplayScreen.GetPlayingDuration() / 1000)));
        paramsList.Add(new Dispatcher.Param("cause", cause));
        paramsList.Add(new Dispatcher.Param("next_option", nextOption));
        paramsList.Add(new Dispatcher.Param("status", status));
        paramsList.Add(new Dispatcher.Param("cannon_id", cannnonTheme.clientID));
        paramsList.Add(new Dispatcher.Param("background_id", backgroundTheme.clientID));
        paramsList.Add(new Dispatcher.Param("ball_id", ballTheme.clientID));
        paramsList.Add(new Dispatcher.Param("balls", m_level.GetCannonController().GetGameBallsCount()));
        // The average is guarded against division by zero. Example: 10 pegs worth 45 in total give
        // 4.5, and no pegs give 0.
        paramsList.Add(new Dispatcher.Param("avg_block_value", totalBlocks != 0 && totalBlocksValue != 0 ? ((float)totalBlocksValue / (float)totalBlocks) : 0));
        paramsList.Add(new Dispatcher.Param("blocks_remaining", totalBlocks));
        paramsList.Add(new Dispatcher.Param("total_block_value", totalBlocksValue));

        // Setting the flag here covers both endless and challenge events, since both build their
        // parameters through this method.
        m_sentGameOverAnalyticEventForThisPlay = true;
    }
}
