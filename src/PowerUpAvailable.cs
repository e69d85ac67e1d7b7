/*
 * Gates the power-up button and takes a press through to a power-up pick. A press is ignored while
 * cannon interaction is off. If no-ads was bought and the matching game setting allows it, the
 * press goes straight to the pick. With no network a no-connection popup appears; otherwise a
 * one-time confirm dialog and then a rewarded advert come first. Each granted route sets
 * m_powerUpReason and calls ShowPowerUpSelection, which spawns a spinner or randomiser popup under
 * the game canvas and hands it PowerUpSelected and PowerUpCancelled, both of which end by calling
 * the delegate's RemovePowerUp.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;
using Core.Utils;
using Core.Utils.MathUtils;
using Core.Ads;
using Core.Analytics;
using Core.Audio;
using Evrario.Market;

public class PowerUpAvailable : BaseBehaviour
{
    public interface IDelegate
    {
        void RemovePowerUp();
    }

    /// <summary>
    /// Each value's name, lowercased, is sent as the "reason" parameter of the powerup_used
    /// analytics event by PowerUpSelection.SendAnalytics.
    /// </summary>
    public enum PowerUpReason
    { 
	    NO_ADS,                         //when res ads and user has no ads
	    TUTORIAL,                       
	    VIDEO,                          //watch a video
	    NUM
    }

    /// <summary>
    /// True from the moment the selection popup is spawned until it reports a pick or a cancel;
    /// read through IsPowerUpSelectionOnScreen.
    /// </summary>
    bool m_powerUpOnScreen = false;

    private const string ANIM_INTRO = "Intro";
	private const string ANIM_DEFAULT = "Default";
    private const string ENDLESS_POWER_UP_AD = "endless_power_up";

    [SerializeField]
    private GameObject m_prefabVideoConfirm;

    [SerializeField]
    private GameObject m_prefabPowerUpSelectionSpinner;
    [SerializeField]
    private GameObject m_prefabPowerUpSelectionRandomiser;
    [SerializeField]
    private Button m_powerUpButton;

    [SerializeField]
    private RectTransform m_hitArea;

    IDelegate m_delegate;

    private WatchVideoForPowerUp m_watchVideoForPowerUp;
    private PowerUpSelection m_powerUpSelection;

    private bool m_isFTUE;

    private PowerUpReason m_powerUpReason;

    /// <summary>
    /// Must run before a pick can finish: PowerUpCancelled calls the delegate without a null check,
    /// while PowerUpSelected skips it when null.
    /// </summary>
    public void Initialise(IDelegate myDelegate)
    {
        m_delegate = myDelegate;

        Dispatcher.SendEvent("powerup_appeared");
    }

    public void SetFTUE(bool isFTUE)
    {
        m_isFTUE = isFTUE;
    }

    public RectTransform GetHtArea()
    {
        return m_hitArea;
    }

    /// <summary>
    /// Game-settings switch; when false, players who bought no-ads still go through the advert
    /// route like everyone else.
    /// </summary>
    private bool ShouldNoAdsGivePowerUp()
    {
        PlinkoServerObject.PlinkoGameSettings gameSetting = PlinkoGameSettingsManager.Instance.GetGameSettings();
        PlinkoServerObject.PlinkoGameSettings.PowerUpSettings powerUpGameSettings = gameSetting.powerUpSettings;
        return powerUpGameSettings.noAdForPowerupIfPurchasedNoAds;
    }

    public bool IsPowerUpSelectionOnScreen()
    {
        return m_powerUpOnScreen;
    }

    /// <summary>
    /// Tutorial route: skips the interaction gate, the connectivity check and the advert, and opens
    /// the selection popup directly.
    /// </summary>
    public void FTUEUseButton()
    {
        m_powerUpReason = PowerUpReason.TUTORIAL;
        RewardAdvertCallback();
    }

    public void OnUsePowerUpPressed()
    {
        if (!GameManager.Instance.GetCannonInteractionAllowed())
        {
            return;
        }

        // A no-ads purchase grants the pick without an advert only when the setting allows it;
        // otherwise such players fall through to the checks below.
        if (ProductManager.Instance.HasPurchasedNoAds() && ShouldNoAdsGivePowerUp())
        {
            m_powerUpReason = PowerUpReason.NO_ADS;
            RewardAdvertCallback();
            return;
        }

        // Offline: interaction is frozen while the popup is up, and OnNoConnectionClosed turns it
        // back on whichever button closes it.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameManager.Instance.SetCannonInteractionAllowed(false);
            PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", OnNoConnectionClosed);
        }
        else
        {
            ShowPowerUpAdvert();

            AudioManager.Instance.PlayOneShot(AudioClips.POWERUP_BUTTON_PRESSED, (int)AudioManager.Channels.EFFECTS, 1.0f);
        }
    }

    override protected void Update()
    {
        base.Update();

        //Enable previously disabled buttons
        if (!m_isFTUE && m_powerUpButton != null) 
        {
            m_powerUpButton.interactable = GameManager.Instance.GetCannonInteractionAllowed();
        }
    }

    private void ShowPowerUpAdvert()
    {
        // From here interaction is off until the confirm dialog is cancelled, the advert ends
        // without a grant, or the selection popup takes over.
        if (!GameManager.Instance.GetCannonInteractionAllowed())
        {
            return;
        }

        GameManager.Instance.SetCannonInteractionAllowed(false);

        // The confirm dialog appears only until the player accepts it once; WatchVideoConfirmed
        // saves that choice, so later presses go straight to the advert.
        if (SaveHelpers.Instance.GetConfirmedWatchVideoForPowerUp() == false)
        {
            ShowConfirmWatchVideo();
        }
        else
        {
            ShowRewardAdvertForPowerUp();
        }
    }

    private void ShowConfirmWatchVideo()
    {
        GameObject watchVideo = Instantiate(m_prefabVideoConfirm);
        watchVideo.transform.SetParent(GameManager.Instance.GetCanvas().transform, false);

        m_watchVideoForPowerUp = watchVideo.GetComponent<WatchVideoForPowerUp>();
        m_watchVideoForPowerUp.Initialise(WatchVideoConfirmed, WatchVideoCancelled);
    }

    void WatchVideoConfirmed()
    {
        SaveHelpers.Instance.SetConfirmedWatchVideoForPowerUp(true);

        Destroy(m_watchVideoForPowerUp.gameObject);
        m_watchVideoForPowerUp = null;

        ShowRewardAdvertForPowerUp();
        Dispatcher.SendEvent("powerup_pressed", "choice", "yes");
    }

    void WatchVideoCancelled()
    {
        // ShowPowerUpAdvert turned interaction off, so backing out must restore it; the reference
        // is cleared so the next press spawns a new dialog.
        GameManager.Instance.SetCannonInteractionAllowed(true);

        Destroy(m_watchVideoForPowerUp.gameObject);
        m_watchVideoForPowerUp = null;
        Dispatcher.SendEvent("powerup_pressed", "choice", "no");
    }

    void OnNoConnectionClosed(int buttonIndex)
    {
        GameManager.Instance.SetCannonInteractionAllowed(true);
    }

    private void ShowRewardAdvertForPowerUp()
    {
        // When no advert can be shown the power-up is granted anyway; a FailedNoInternet result
        // also grants it, and any other result only restores interaction.
        if (AdsManager.Instance.CanShowUserRequestedAd(ENDLESS_POWER_UP_AD))
        {
            AdsManager.Instance.ShowUserRequestedAd(result =>
            {
                if (result == AdsManager.VideoResult.Finished ||
                    result == AdsManager.VideoResult.FailedNoInternet)
                {
                    m_powerUpReason = PowerUpReason.VIDEO;
                    RewardAdvertCallback();
                }
                else
                {
                    GameManager.Instance.SetCannonInteractionAllowed(true);
                }
            }, ENDLESS_POWER_UP_AD);
        }
        else
        {
            m_powerUpReason = PowerUpReason.VIDEO;
            RewardAdvertCallback();
        }
    }

    void RewardAdvertCallback()
    {
        ShowPowerUpSelection();
    }

    void ShowPowerUpSelection()
    {
        m_powerUpOnScreen = true;

		PlinkoServerObject.PlinkoGameSettings gameSetting = PlinkoGameSettingsManager.Instance.GetGameSettings();
        PlinkoServerObject.PlinkoGameSettings.PowerUpSettings powerUpGameSettings = gameSetting.powerUpSettings;

        // The useSpinner setting chooses the prefab; both are PowerUpSelection subclasses and get
        // the same callbacks and reason.
        GameObject powerUpSelectionPrefab = powerUpGameSettings.useSpinner ? m_prefabPowerUpSelectionSpinner : m_prefabPowerUpSelectionRandomiser;

        GameObject powerUpSelection = Instantiate(powerUpSelectionPrefab);
        powerUpSelection.transform.SetParent(GameManager.Instance.GetCanvas().transform, false);

        m_powerUpSelection = powerUpSelection.GetComponent<PowerUpSelection>();
        m_powerUpSelection.Initialise(PowerUpSelected, PowerUpCancelled, m_powerUpReason);

        // Incremented after Initialise, so the popup just shown chose its probability table from
        // the count before this use; the next popup sees one more.
        int numUsesOfPowerUp = SaveDataManager.GetInt("power_up_num_uses");
        numUsesOfPowerUp++;
        SaveDataManager.SetInt("power_up_num_uses", numUsesOfPowerUp);
    }

	public void PlayIntro(bool playIntro)
	{
		// Plays the Intro state, or jumps to the Default state, on the Animator attached to this
		// object.
		Animator animator = GetComponent<Animator>();
        
        if (playIntro)
		{
            animator.Play(ANIM_INTRO);
        }
        else
        {
            animator.Play(ANIM_DEFAULT);
        }
	}

	//删除道具
	void PowerUpCancelled()
	{
        m_powerUpOnScreen = false;
        // The popup is destroyed here rather than by itself, and the reference cleared before the
        // delegate is told.
        Destroy(m_powerUpSelection.gameObject);
        m_powerUpSelection = null;
		m_delegate.RemovePowerUp();
	}

    //选择道具
    void PowerUpSelected(GameManager.PowerUpType powerUpType)
    {
        m_powerUpOnScreen = false;
        Destroy(m_powerUpSelection.gameObject);
        m_powerUpSelection = null;

        // POWERUPS_USED_COUNT counts accepted picks only, unlike power_up_num_uses, which grows
        // each time a selection popup opens.
        int powerUsesCount = SaveDataManager.GetInt("POWERUPS_USED_COUNT", 0);
        SaveDataManager.SetInt("POWERUPS_USED_COUNT", powerUsesCount + 1);
        GameEvents.SendPowerUpSelectedEvent(powerUpType);

        if (m_delegate != null)
        {
            m_delegate.RemovePowerUp();
        }
    }
}
