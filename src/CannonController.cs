/*
 * Keeps one active cannon, plus a save state holding the ball count and cannon type, and swaps
 * cannon prefabs when power-ups are chosen or expire. Initialise takes the given state or
 * defaults, picks the themed normal prefab, then chooses and spawns the prefab for the saved type.
 * Swaps are indirect: handlers set m_cannonChangeTo and play the ChangeCannon animation. The
 * animator then calls AnimEventChangeCannon to replace the cannon, and
 * AnimEventChangeCannonFinished to re-enable interaction unless the game is over. The controller
 * also acts as the cannon's delegate, supplying the saved ball count.
 */
using UnityEngine;
using Core.Audio;
using Core.Utils;
using System.Collections;

/// <summary>
/// Cannon Controller
/// 
/// Manages the interaction with the current cannon 
/// Controls what cannons are active
/// Handles containing and quiting of cannons
/// </summary>
public class CannonController : PlinkoCore.PlinkoBaseBehaviour, Cannon.IDelegate
{
    private const string ANIM_STARTSTATE = "StartState";
    private const string ANIM_CHANGECANNON = "ChangeCannon";
    /// <summary>
    /// Seconds to wait before an expired laser cannon swaps back.
    /// </summary>
    private const float LASER_SWAP_DELAY = 0.7f;

    /// <summary>
    /// NORMAL is 0, so a default SaveState means the normal cannon.
    /// </summary>
    public enum CannonType
    {
        NORMAL = 0,
        SHOTGUN,
        EXTRA_AIM,
        EXPLOSIVE,
        LASER,
    }

    /// <summary>
    /// Carries the ball count and cannon type; GenerateSaveState hands out this same instance.
    /// </summary>
    [System.Serializable]
    public class SaveState
    {
        public int          m_gameBalls;
        public CannonType   m_cannonType;

        public SaveState(int gameBalls = 0, CannonType cannonType = CannonType.NORMAL)
        {
            m_gameBalls  = gameBalls;
            m_cannonType = cannonType;
        }

        /// <summary>
        /// Resets to the normal cannon and takes the ball count from level data.
        /// </summary>
        public void FillFromLevel(PlinkoServerObject.Level level)
        {
            m_cannonType = CannonType.NORMAL;
            m_gameBalls = level.cannon_balls;
        }
    }

    /// <summary>
    /// Levels left for a special cannon; set on power-up and lowered by SetupForNextLevel.
    /// </summary>
    private int m_currentCannonTurn;

    #region Serialize Variables

    [SerializeField]    private GameObject  m_prefabCannonNormal    = null;

    [SerializeField]    private GameObject  m_prefabCannonShotgun   = null;
    [SerializeField]    private GameObject  m_prefabCannonExtraAim  = null;
    [SerializeField]    private GameObject  m_prefabCannonExplosive = null;
    [SerializeField]    private GameObject  m_prefabCannonLaser = null;

    [SerializeField]    private Transform   m_cannonContainer       = null;

    #endregion

    #region Private Memebers

    private SaveState m_saveState = null;

    private Cannon m_activeCannon = null;

    /// <summary>
    /// Prefab that CreateCannon spawns next; it must be set before the animation event fires.
    /// </summary>
    private GameObject m_cannonChangeTo = null;

    #endregion

    /// <summary>
    /// Setup the Cannon controller to carry over additional cannons
    /// </summary>
    /// <param name="saveState">If null it will just be defaulted </param>
    public void Initialise(SaveState saveState)
    {
        if (saveState != null)
        {
            m_saveState = saveState;
        }
        else
        {
            PlinkoServerObject.PlinkoGameSettings gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
            m_saveState = new SaveState(gameSettings.cannonSettings.startBallsCount, CannonType.NORMAL);
        }

        // Order matters: SetDefaultCannon loads the themed normal prefab first, so the NORMAL case
        // picks it up, and an unmatched type falls back to it.
        SetDefaultCannon();
        SetCannonChangeToFromSaveData();
        CreateCannon();
    }

    private void SetDefaultCannon()
    {
        CannonThemeAccessor cannonThemeAccessor = (CannonThemeAccessor)InventoryItemThemeManager.Instance.GetCurrentlyEquippeditemFromCatagory("cannon");
        m_prefabCannonNormal = cannonThemeAccessor.cannon;
        m_cannonChangeTo = m_prefabCannonNormal;
    }

    protected override void AddEventHandlers()
    {
        base.AddEventHandlers();
        UIEvents.XPRewardEquip += HandleXPRewardEquip;
        GameEvents.PowerUpSelected += HandlePowerUpSelected;
    }

    protected override void RemoveEventHandlers()
    {
        base.RemoveEventHandlers();
        UIEvents.XPRewardEquip -= HandleXPRewardEquip;
        GameEvents.PowerUpSelected -= HandlePowerUpSelected;
    }

    /// <summary>
    /// Updates the normal prefab, but plays the swap only while the normal cannon is active;
    /// otherwise the new theme appears at the next revert.
    /// </summary>
    private void HandleXPRewardEquip(string category)
    {
        if (category == "cannon")
        {
            SetDefaultCannon();
            if (m_saveState.m_cannonType == CannonType.NORMAL)
            {
                m_uiAnimator.PlayAnimation(ANIM_CHANGECANNON, () => {
                    if (!GameManager.Instance.IsGameOver())
                    {
                        GameManager.Instance.SetCannonInteractionAllowed(true);
                    }
                    });
            }
        }
    }

    private void SetCannonChangeToFromSaveData()
    {
        switch (m_saveState.m_cannonType)
        {
            case CannonType.NORMAL:
                m_cannonChangeTo = m_prefabCannonNormal;
                break;
            case CannonType.SHOTGUN:
                m_cannonChangeTo = m_prefabCannonShotgun;
                break;
            case CannonType.EXTRA_AIM:
                m_cannonChangeTo = m_prefabCannonExtraAim;
                break;
            case CannonType.EXPLOSIVE:
                m_cannonChangeTo = m_prefabCannonExplosive;
                break;
            case CannonType.LASER:
                m_cannonChangeTo = m_prefabCannonLaser;
                break;
            default:
                break;
        }
    }
   
    #region Cannon Controller interface
    /// <summary>
    /// Creates a cannon with the expected cannon type
    /// </summary>
    private void CreateCannon()
    {
        GameObject clone = Instantiate(m_cannonChangeTo);
        clone.transform.SetParent(m_cannonContainer, false);

        m_activeCannon = clone.GetComponent<Cannon>();
        // The new cannon starts with the saved ball count as its loaded count.
        m_activeCannon.Initialise(this, m_saveState.m_gameBalls);

        // update our save state
        m_saveState.m_cannonType = m_activeCannon.GetCannonType();
    }

    public int GetGameBallsCount()
    {
        return m_saveState.m_gameBalls;
    }

    /// <summary>
    /// The cannon sees the extra ball when it next asks its delegate, at Fire or SetupForNextLevel.
    /// </summary>
    public void AwardNewGameBall()
    {
        m_saveState.m_gameBalls++;
    }

    /// <summary>
    /// This gets call by GameManager to prepare the cannon for the next level
    /// </summary>
    public void SetupForNextLevel()
    {
        // Only special cannons count down. For example, with 2 turns left, the first level makes
        // it 1 and just refreshes the cannon; the second makes it 0. The counter is then refilled
        // from extraAimActiveTurns whatever the type, and the cannon decides whether it expires.
        if(m_saveState.m_cannonType != CannonType.NORMAL)
        {
            m_currentCannonTurn--;

            if(m_currentCannonTurn <= 0)
            {
                PlinkoServerObject.PlinkoGameSettings gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
                m_currentCannonTurn = gameSettings.cannonSettings.extraAimActiveTurns;

                if (m_activeCannon.ShouldSpecialCannonBeRemoved())
                {
                    // Powerup expired if this is true
                    // Do animation to swap cannon over to normal cannon
                    if (m_activeCannon.GetCannonType() == CannonType.LASER)
                    {
                        // The laser reverts after a delay, while others revert at once.
                        StartCoroutine(SwapLaserCannon());
                    }
                    else
                    {
                        m_cannonChangeTo = m_prefabCannonNormal;
                        m_uiAnimator.PlayAnimation(ANIM_CHANGECANNON);

                        AudioManager.Instance.PlayOneShot(AudioClips.POWERUP_CANNON_REPLACED);
                    }

                    // In endless mode with power-ups always on, expiry awards another power-up.
                    if (GameManager.Instance.IsPowerUpAlwaysOn() && GameManager.Instance.GetGameType() == GameManager.GameType.ENDLESS)
                    {
                        GameEvents.SendPowerUpWonEvent();
                    }
                }
                else
                {
                    // The cannon chose to stay, so it just reloads for the level.
                    m_activeCannon.SetupForNextLevel();
                }
            }
            else
            {
                m_activeCannon.SetupForNextLevel();
            }
        }
        else
        {
            m_activeCannon.SetupForNextLevel();
        }
        
    }

    private IEnumerator SwapLaserCannon()
    {
        yield return new WaitForSeconds(LASER_SWAP_DELAY);

        m_cannonChangeTo = m_prefabCannonNormal;
        m_uiAnimator.PlayAnimation(ANIM_CHANGECANNON);

        AudioManager.Instance.PlayOneShot(AudioClips.POWERUP_CANNON_REPLACED);
    }

    /// <summary>
    /// Swaps the cannon with the power up.
    /// </summary>
    /// <param name="powerUp">powerUp "CANNON_SHOTGUN" , "CANNON_EXTRA_AIM", "CANNON_EXPLOSIVE", "CANNON_LASER"</param>
    public void HandlePowerUpSelected(GameManager.PowerUpType powerUp)
    {
        // Cleared first so power-ups that are not cannon types start no swap.
        m_cannonChangeTo = null;
        PlinkoServerObject.PlinkoGameSettings gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        switch (powerUp)
        {
            case GameManager.PowerUpType.CANNON_SHOTGUN:
                m_currentCannonTurn = gameSettings.cannonSettings.shotgunActiveTurns;
                m_cannonChangeTo = m_prefabCannonShotgun;
                AudioManager.Instance.PlayOneShot(AudioClips.P_SHOTGUN_EQUIPPED);
                break;
            case GameManager.PowerUpType.CANNON_EXTRA_AIM:
                m_currentCannonTurn = gameSettings.cannonSettings.extraAimActiveTurns;
                m_cannonChangeTo = m_prefabCannonExtraAim;
                AudioManager.Instance.PlayOneShot(AudioClips.P_EXTRAAIM_EQUIPPED);
                break;
            case GameManager.PowerUpType.CANNON_EXPLOSIVE:
                m_currentCannonTurn = gameSettings.cannonSettings.explosiveActiveTurns;
                m_cannonChangeTo = m_prefabCannonExplosive;
                AudioManager.Instance.PlayOneShot(AudioClips.P_BOMB_EQUIPPED);
                break;
            case GameManager.PowerUpType.CANNON_LASER:
                m_currentCannonTurn = gameSettings.cannonSettings.laserActiveTurns;
                m_cannonChangeTo = m_prefabCannonLaser;
                AudioManager.Instance.PlayOneShot(AudioClips.P_LASER_EQUIPPED);
                break;
        }

        // The callback re-enables interaction once the animation ends, unless the game is over.
        if(m_cannonChangeTo != null)
        {
            // Play animation to replace cannon
            m_uiAnimator.PlayAnimation(ANIM_CHANGECANNON, () => { 
                if(!GameManager.Instance.IsGameOver())
                {
                    GameManager.Instance.SetCannonInteractionAllowed(true);
                }
            });
            AudioManager.Instance.PlayOneShot(AudioClips.POWERUP_CANNON_REPLACED);
        }
    }

    public Cannon GetCurrentCannon()
    {
        return m_activeCannon;
    }

    /// <summary>
    /// Destroys the old cannon object and clears the reference before CreateCannon replaces it.
    /// </summary>
    private void RemoveCannon()
    {
        Destroy(m_activeCannon.gameObject);
        m_activeCannon = null;
    }
    #endregion

    #region Animation events
    /// <summary>
    /// This is called via the animator
    /// </summary>
    public void AnimEventChangeCannon()
    {
        // Replaces the old cannon with a new instance of m_cannonChangeTo, then reports the
        // acquisition to GameManager.
        RemoveCannon();
        CreateCannon();
        GameManager.Instance.PowerUpAcquired();
    }

    public void AnimEventChangeCannonFinished()
    {
        // Interaction stays locked after a game over.
        if(!GameManager.Instance.IsGameOver())
        {
            GameManager.Instance.SetCannonInteractionAllowed(true);
        }
    }
    #endregion

    #region Cannon.IDelegate
    public SaveState GenerateSaveState()
    {
        return m_saveState;
    }

    /// <summary>
    /// Ball count a cannon fires per shot, equal to the saved game ball count.
    /// </summary>
    public int GetTotalBallCount()
    {
        return GetGameBallsCount();
    }
    #endregion
}
