/*
 * Drives the in-game HUD: the level or round number, the XP bar, the power-up button and the pause
 * button. It also keeps a running count of milliseconds actually played. Handlers for game, ad and
 * system events are attached in Start and removed in OnDestroy. m_saveState is set only by
 * Initialise, and the power-up button methods write its flag. Play time is banked by adding the
 * gap since m_startLevelPlayingTime to m_pausedPlayingDuration at each pause or game over, then
 * moving the start forward; resumes only move the start, so paused time is not counted.
 */
using UnityEngine;
using Core.Events;
using Core.Utils;
using Core.Ads;
using Core.Audio;
using Core.XP;

using PlinkoServerObject;

public class GameplayScreen : UI.XPBarScreen, PowerUpAvailable.IDelegate
{
    const string XP_BAR_STRIPPED_BAR_ANIM = "StrippedBackBar";
    const string XP_BAR_DEFAULT_ANIM = "Default";
    [SerializeField]
    private LevelNumberPanel m_levelNumberPanel;
    [SerializeField]
    private RectTransform m_powerUpContainer;
    [SerializeField]
    private GameObject m_prefabPowerUpAvailable;
    [SerializeField]
    private RectTransform m_pauseTransform;
    [SerializeField]
    private RectTransform m_buttonsContainerTransform;
    [SerializeField]
    private GameObject m_firstRoundsFTUE;

    /// <summary>
    /// Non-null exactly while a power-up button exists. It gates pause handling, the touch hit test
    /// and the duplicate check in TryShowForceFTUE.
    /// </summary>
    private PowerUpAvailable m_powerUpAvailable;
    private float m_gameTimer;
    private SaveState m_saveState;
    
    /// <summary>
    /// Epoch milliseconds marking the start of the stretch of play not yet banked.
    /// </summary>
    private long m_startLevelPlayingTime;
    /// <summary>
    /// Banked milliseconds of play; each bank adds the current time minus m_startLevelPlayingTime.
    /// </summary>
    private long m_pausedPlayingDuration;
    /// <summary>
    /// Set when an ad starts and cleared by the next pause event that carries false, so that event
    /// does not pause the game.
    /// </summary>
    private bool m_interstitialPlaying;

    private RectTransform m_powerUpContainerHitBoxArea;


    protected override void Start()
    {
        base.Start();

        AddEventHandlers();

        TryShowXPBar();

        // Handlers are already attached here, so this PowerUpWon event reaches HandlePowerUpWon on
        // this screen and shows the button with its intro.
        if (MonoSingleton<GameManager>.Instance.IsPowerUpAlwaysOn() && MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.ENDLESS)
        {
            GameEvents.SendPowerUpWonEvent();
        }
    }

    public XPBar GetXPBar()
    {
        return m_XPBarGO;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The events are static, so without removal they would keep calling into this destroyed
        // screen.
        RemoveEventHandlers();
    }

    public void TryShowFirstRoundsFTUE()
    {
        var gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        var FTUESettings = gameSettings.ftueSettings;

        if (FTUESettings.firstRoundsFTUEOn && MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.ENDLESS )
        {
            // Shown only while the round number is below the setting; with
            // showFirstRoundsFTUEForXRounds at 3, only rounds under 3 show it.
            if (MonoSingleton<GameManager>.Instance.GetRoundNumber() < FTUESettings.showFirstRoundsFTUEForXRounds)
            {
                m_firstRoundsFTUE.SetActive(true);
            }
        }
    }

    private void TryHideFirstRoundsFTUE()
    {
        var gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        var FTUESettings = gameSettings.ftueSettings;

        if (FTUESettings.firstRoundsFTUEOn && MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.ENDLESS)
        {
            // Hiding needs a round strictly above the setting, so with 3 the FTUE hides at round
            // 4; round 3 neither shows nor hides it.
            if (MonoSingleton<GameManager>.Instance.GetRoundNumber() > FTUESettings.showFirstRoundsFTUEForXRounds)
            {
                m_firstRoundsFTUE.SetActive(false);
            }
        }
    }

    private void TryShowXPBar()
    {
        //Show the xp bar
        if(!MonoSingleton<LevelManager>.Instance.GiveXPDuringGameplay())
        {
            HideXPBar(true);
        }
        else
        {
            HideXPBar(false);

            // When m_XPBarGO is null, the animation reset is skipped. Otherwise the bar restarts
            // on its stripped animation and SetInitBar.
            if (m_XPBarGO != null)
            {
                var anim = m_XPBarGO.gameObject.GetComponent<Animator>();
                anim.Play(XP_BAR_STRIPPED_BAR_ANIM);
                m_XPBarGO.SetInitBar();
            }
        }
    }

    public void Initialise(SaveState saveState)
    {
        // A null save state gives a fresh one, which starts with no power-up button.
        if (saveState != null)
        {
            m_saveState = saveState;
        }
        else
        {
            m_saveState = new SaveState();
        }

        if(MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.ENDLESS)
        {
            m_levelNumberPanel.SetLevelNumber(MonoSingleton<GameManager>.Instance.GetRoundNumber(), false);
        }
        else
        {
            // Challenge levels display one more than GetCurrentLevel, so level index 0 shows as 1.
            m_levelNumberPanel.SetLevelNumber(MonoSingleton<LevelManager>.Instance.GetCurrentLevel() + 1, false);
        }

        // A saved power-up is restored without its intro animation or sound.
        if (m_saveState.m_powerUpAvailable)
        {
            //show powerups again
            ShowPowerUpWon(false);
        }

        TryShowXPBar();

        if (MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.ENDLESS)
        {
            TryShowFirstRoundsFTUE();

            // Endless play time resumes from the value saved under this key, or from 0 when none
            // is stored; challenge games do not load it.
            m_pausedPlayingDuration = SaveDataManager.GetLong("SESSION_SAVED_PLAYING_DURATION", 0);
        }


        // The stretch starts now, so time spent before Initialise is not counted.
        m_startLevelPlayingTime = Date.GetEpochTimeMills();
    }

    public void SetupHUDPositions(Vector3 worldPosition)
    {
        // Only the vertical world position is taken; the container's x and z stay as they were.
        Vector3 newAnchoredPos = m_buttonsContainerTransform.position;
        newAnchoredPos.y = worldPosition.y;
        m_buttonsContainerTransform.position = newAnchoredPos;
    }

    public void SaveDurationOnPause()
    {
        // Example: started at 10,000 ms and paused at 25,000 ms, this banks 15,000 and moves the
        // start to 25,000, so the next bank counts from here.
        m_pausedPlayingDuration += Date.GetEpochTimeMills() - m_startLevelPlayingTime;

        m_startLevelPlayingTime = Date.GetEpochTimeMills();

        if (MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.ENDLESS)
        {
            // Only endless games persist the total, which Initialise reads back.
            SaveDataManager.SetLong("SESSION_SAVED_PLAYING_DURATION", m_pausedPlayingDuration);
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // On resume only the start moves, so time spent in the background is never banked.
        if(!pause)
        {
            m_startLevelPlayingTime = Date.GetEpochTimeMills();
        }
    }
    
    private void HandleChallengeGameOver(bool won)
    {
        // The bar is shown when the challenge was won and hidden when it was lost.
        HideXPBar(!won);

        ShowXPBarOnTop();

        // Banks the final stretch and resets the start, as SaveDurationOnPause does, so a later
        // bank in the same game does not count this stretch again.
        m_pausedPlayingDuration += Date.GetEpochTimeMills() - m_startLevelPlayingTime;
        m_startLevelPlayingTime = Date.GetEpochTimeMills();
    }

    private void HandleEndlessGameOver()
    {
        // Same banking step as the challenge handler, so the total includes play up to the game
        // over.
        m_pausedPlayingDuration += Date.GetEpochTimeMills() - m_startLevelPlayingTime;
        m_startLevelPlayingTime = Date.GetEpochTimeMills();
    }

    /// <summary>
    /// Returns only banked time; any stretch since the last bank is left out.
    /// </summary>
    public long GetPlayingDuration()
    {
        return m_pausedPlayingDuration;
    }

    public void ShowXPBarOnTopOfUI()
    {
        HideXPBar(false);

        ShowXPBarOnTop();

        // This method has no null check, unlike TryShowXPBar, so m_XPBarGO must be set before it
        // is called.
        var anim = m_XPBarGO.gameObject.GetComponent<Animator>();
        anim.Play(XP_BAR_DEFAULT_ANIM);
    }

    private void AddEventHandlers()
    {
        GameEvents.ChallengeGameOver += HandleChallengeGameOver;
        GameEvents.EndlessGameOver += HandleEndlessGameOver;
        GameEvents.PowerUpWon += HandlePowerUpWon;
        GameEvents.PauseEvent += HandlePause;
        AdEvents.AdStartedShow += HandleAdStartedShow;
        GameEvents.IngamePause += HandleIngamePause;
        GeneralEvents.SystemBackPressed += AndroidBackButtonPressed;
    }

    private void RemoveEventHandlers()
    {
        GameEvents.ChallengeGameOver -= HandleChallengeGameOver;
        GameEvents.EndlessGameOver -= HandleEndlessGameOver;
        GameEvents.PowerUpWon -= HandlePowerUpWon;
        GameEvents.PauseEvent -= HandlePause;
        AdEvents.AdStartedShow -= HandleAdStartedShow;
        GameEvents.IngamePause -= HandleIngamePause;
        GeneralEvents.SystemBackPressed -= AndroidBackButtonPressed;
    }

    private void AndroidBackButtonPressed()
    {
        // Back does nothing while already paused. Otherwise it takes the pause button's path,
        // including its game-over check and sound.
        if (!MonoSingleton<GameManager>.Instance.IsPaused())
        {
            OnPausePressed();
        }
    }

    private void HandleAdStartedShow()
    {
        m_interstitialPlaying = true;
    }

    private void HandlePause(bool isPaused)
    {
        // Pause events are ignored while the power-up selection is on screen; with no power-up
        // button, they always reach TryShowPause.
        if (m_powerUpAvailable == null)
        {
            TryShowPause(isPaused);
        }
        else if (!m_powerUpAvailable.IsPowerUpSelectionOnScreen())
        {
            TryShowPause(isPaused);
        }

        // The flag is cleared after TryShowPause has read it, so the first false event after an ad
        // starts is the one that skips pausing.
        if (!isPaused)
        {
            m_interstitialPlaying = false;
        }
    }

    private void TryShowPause(bool isPaused)
    {
        // PauseGame runs only for an event carrying false, with no ad started since the last such
        // event and the game not over.
        if (!m_interstitialPlaying && !isPaused && !MonoSingleton<GameManager>.Instance.IsGameOver())
        {
            MonoSingleton<GameManager>.Instance.PauseGame();
        }
    }

    private void HandlePowerUpWon()
    {
        ShowPowerUpWon(true);
    }

    private void HandleIngamePause(bool pause)
    {
        if(pause)
        {
            // Example: playing since 40,000 ms and paused at 52,000 ms, this banks 12,000.
            // Resuming at 70,000 resets the start, so the 18,000 ms pause is left out.
            m_pausedPlayingDuration += Date.GetEpochTimeMills() - m_startLevelPlayingTime;
            m_startLevelPlayingTime = Date.GetEpochTimeMills();
        }
        else
        {
            m_startLevelPlayingTime = Date.GetEpochTimeMills();
        }
    }

    public void OnPausePressed()
    {
        if (!MonoSingleton<GameManager>.Instance.IsGameOver())
        {
            MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);
            MonoSingleton<GameManager>.Instance.PauseGame();
        }
    }

    public bool IsTouchDownPositionOnButton(Vector2 touchPos)
    {
        // Camera.main is the camera used for the screen-point test. The power-up hit box is tested
        // only while a button exists, since the cached area is null otherwise.
        if (RectTransformUtility.RectangleContainsScreenPoint(m_pauseTransform, touchPos, Camera.main))
        {
            return true;
        }
        else if (m_powerUpAvailable != null)
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(m_powerUpContainerHitBoxArea, touchPos, Camera.main))
            {
                return true;
            }
        }

        return false;
    }

    public void StartNextRound()
    {
        // Only endless games advance the round display, award per-round XP and may hide the
        // first-rounds FTUE.
        if (MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.ENDLESS)
        {
            m_levelNumberPanel.SetLevelNumber(MonoSingleton<GameManager>.Instance.GetRoundNumber(), true);

            // No XP is given once the game is over, though the round display still updates.
            if (MonoSingleton<LevelManager>.Instance.GiveXPDuringGameplay() && !MonoSingleton<GameManager>.Instance.IsGameOver())
            {
                var gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();

                var endlessXPLevelSettings = gameSettings.endlessXPLevelSettings;

                MonoSingleton<XPManager>.Instance.GiveXP(endlessXPLevelSettings.xpToGivePerLevel);
            }

            TryHideFirstRoundsFTUE();
        }
    }

    protected override void OnEnable()
    {
        TryShowXPBar();
    }

    private void TryShowForceFTUE(bool playIntro)
    {
        var gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        var FTUESettings = gameSettings.ftueSettings;

        bool shouldShowFTUE1 = FTUESettings.forcePowerUpFTUE;
        bool hasSeenFTUE1 = MonoSingleton<SaveHelpers>.Instance.GetHasSeenPowerUpFTUE();

        // An existing button ends this early, so repeated PowerUpWon events do not create a second
        // one.
        if (m_powerUpAvailable != null)
        {
            return;
        }


        // Until the power-up FTUE has been seen, cannon interaction is turned off and the FTUE is
        // created. In that case this method shows the button only when forcePowerUpFTUE is off.
        if (!hasSeenFTUE1)
        {
            MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowed(false);
            MonoSingleton<FTUEManager>.Instance.CreatePowerUpFTUE();
            if (!shouldShowFTUE1)
            {
                ShowPowerUpButton(playIntro);
            }
        }
        else
        {
            ShowPowerUpButton(playIntro);
        }
    }

    private void ShowPowerUpWon(bool playIntro)
    {
        TryShowForceFTUE(playIntro);

        if (playIntro)
        {
            // The appear sound plays on the SFX_LOOP channel and only with the intro, so a
            // restored button is silent.
            MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.B_BUCKET_APPEARS, (int)AudioManager.Channel.SFX_LOOP);
        }
    }

    public void ShowPowerUpButton(bool playIntro)
    {
        GameObject itemGO = GameObject.Instantiate(m_prefabPowerUpAvailable);
        m_powerUpAvailable = itemGO.GetComponent<PowerUpAvailable>();
        // Passing false keeps the prefab's local layout rather than its world position when it is
        // reparented into the container.
        m_powerUpAvailable.transform.SetParent(m_powerUpContainer, false);
        m_powerUpAvailable.Initialise(this);
        m_powerUpAvailable.PlayIntro(playIntro);

        // The flag is set in the save state, so a restored game shows the button again.
        m_saveState.m_powerUpAvailable = true;

        m_powerUpContainerHitBoxArea = m_powerUpAvailable.GetHtArea();
    }

    private void RemovePowerUpAvailable()
    {
        if (m_powerUpAvailable != null)
        {
            Destroy(m_powerUpAvailable.gameObject);
            m_powerUpAvailable = null;
            m_powerUpContainerHitBoxArea = null;
            // Clearing the flag keeps a later save from restoring a removed button.
            m_saveState.m_powerUpAvailable = false;
        }
    }

    public SaveState GenerateSaveState()
    {
        // Returns the live object, not a copy, since SaveState is a class, so later button changes
        // show up in it.
        return m_saveState;
    }

    public void RemovePowerUp()
    {
        RemovePowerUpAvailable();
    }

    [System.Serializable]
    public class SaveState
    {
        public bool m_powerUpAvailable;

        public void FillFromLevel(Level level)
        {
            // The level argument is not read; filling from any level just clears the power-up
            // flag.
            m_powerUpAvailable = false;
        }
    }
}
