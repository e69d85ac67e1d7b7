/*
 * Picks a power-up by lighting buttons one at a time at random, weighted by a probability table
 * from the game settings, until a timer runs out. Each Highlight animation's end calls
 * OnAnimFinished, which lights another button. Once Update has flagged the timer as expired, it
 * makes a final draw instead and plays that button's Selected animation a set number of times. The
 * player then uses the pick, or watches an advert to spin again, which zeroes and dims the current
 * pick and restarts the sequence. Button, weight and m_chosenPowerup indices all refer to the same
 * position in m_buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Utils;
using Core.Utils.MathUtils;
using UI;
using Core.Audio;
using Core.Ads;

public class PowerUpSelectionRandomiser : PowerUpSelection
{
    private const string DEFAULT_ANIM_NAME = "Default";
    private const string HIGHLIGHT_ANIM_NAME = "Highlight";
    private const string SELECTED_ANIM_NAME = "Selected";
    private const string SELECTION_SFX = "powerUpSelected";
    private const string RANDOM_SFX = "powerUpRandomSFX";

    private System.Action<GameManager.PowerUpType> m_selectedCallback;

    [SerializeField]
    private List<GameObject> m_buttons;
    [SerializeField]
    private GameObject m_spinAgainButton;

    /// <summary>
    /// The button currently lit; StopHighlightingPowerup returns it to its Default animation.
    /// </summary>
    private GameObject m_currentRandPowerUp;
    private int m_maxFlashTimes = 3;
    private float m_selecionTime = 3.0f;
    private float[] m_powerupProbabilities;
    /// <summary>
    /// Index of the last drawn button; ChoosePowerupAtRandom leaves it out of the next draw, so
    /// consecutive highlights differ.
    /// </summary>
    private int m_chosenPowerup;
    private bool m_stopSelecting = false;
    /// <summary>
    /// Set by each draw: the buttons with positive weight other than the excluded one.
    /// </summary>
    private int m_remainingOptionsCount;
    private const float ALPHA_VALUE = 0.2f;

    private const string AD_LOCATION = "PowerUpSelectionRandomiser";

    public override void Initialise(System.Action<GameManager.PowerUpType> selectedAction, System.Action cancelAction, PowerUpAvailable.PowerUpReason powerUpReason)
    {
        m_selectedCallback = selectedAction;
        m_powerUpReason = powerUpReason;

        PlinkoServerObject.PlinkoGameSettings gameSetting = PlinkoGameSettingsManager.Instance.GetGameSettings();
        PlinkoServerObject.PlinkoGameSettings.PowerUpSettings powerUpGameSettings = gameSetting.powerUpSettings;
        
        int numUses = SaveDataManager.GetInt("power_up_num_uses");
        int numProbabilities = powerUpGameSettings.probabilities.Length;
        // The table grows with past uses and clamps at the last one; with 3 tables and 5 uses,
        // table 2 is used.
        int probabilityIndex = Mathf.Min(numUses, numProbabilities - 1);
        
        float[] tempProbabilities = powerUpGameSettings.probabilities[probabilityIndex].turnProbabilities;
        // Copied into a new array so SuccessfulSpinAgain can zero entries without writing into the
        // settings' own array.
        m_powerupProbabilities = new float[tempProbabilities.Length];
        
        for (int i = 0; i < tempProbabilities.Length; i++)
        {
            m_powerupProbabilities[i] = tempProbabilities[i];
        }
        
        m_selecionTime = powerUpGameSettings.randomTime;
        m_maxFlashTimes = powerUpGameSettings.numberOfHighlightAnimations;

        StartRandomSelectionSequence();
    }

    private void StartRandomSelectionSequence()
    {
        // Interaction stays off for the whole sequence, including each respin.
        GameManager.Instance.SetCannonInteractionAllowed(false);

        PlinkoServerObject.PlinkoGameSettings gameSetting = PlinkoGameSettingsManager.Instance.GetGameSettings();
        PlinkoServerObject.PlinkoGameSettings.PowerUpSettings powerUpGameSettings = gameSetting.powerUpSettings;

        m_selecionTime = powerUpGameSettings.randomTime;
        m_maxFlashTimes = powerUpGameSettings.numberOfHighlightAnimations;

        ShowConfirmOrSpinAgainButtons(false);
        m_stopSelecting = false;
        StartHighlightAnim();
    }

    override protected void Update()
    {
        base.Update();

        // Counts down randomTime; after it reaches zero the current highlight still plays to its
        // end, and only then does OnAnimFinished stop cycling.
        if (m_selecionTime > 0)
        {
            m_selecionTime -= Time.deltaTime;
        }
        else
        {
            m_stopSelecting = true;
        }
    }

    GameObject GetRandomButton()
    {
        return m_buttons[ChoosePowerupAtRandom()];
    }

    void StartHighlightAnim()
    {
        ShowConfirmOrSpinAgainButtons(false);
        m_stopSelecting = false;
        m_currentRandPowerUp = GetRandomButton();
        PlayHighlightAnim(m_currentRandPowerUp);
    }

    void OnAnimFinished()
    {
        StopHighlightingPowerup();

        if (!m_stopSelecting)
        {
            StartHighlightAnim();
        }
        else
        {
            // Clearing the exclusion lets the final draw land on any weighted button, including
            // the one just lit, and makes m_remainingOptionsCount count all of them.
            m_chosenPowerup = -1;
            m_currentRandPowerUp = GetRandomButton();
            HandleTimerFinished();
        }        
    }

    void StopHighlightingPowerup()
    {
        if (m_currentRandPowerUp)
        {
            PlayDefaultAnim(m_currentRandPowerUp);
        }
    }

    void HandleTimerFinished()
    {
        AudioManager.Instance.PlayOneShot(AudioClips.POWERUP_SPINNER_SELECTED, (int)AudioManager.Channels.EFFECTS, 1.0f);
        
        PlayHighlightSelected(m_currentRandPowerUp);
    }

    //播放动画
    public UIAnimator GetUIAnimator(GameObject go)
    {
        return go.GetComponent<UIAnimator>();
    }

    public void PlayDefaultAnim(GameObject go)
    {
        UIAnimator animator = go.GetComponent<UIAnimator>();
        animator.PlayAnimation(DEFAULT_ANIM_NAME, null, 0.0f, false);
    }

    public void PlayHighlightAnim(GameObject go)
    {
        UIAnimator animator = go.GetComponent<UIAnimator>();
        animator.PlayAnimation(HIGHLIGHT_ANIM_NAME, OnAnimFinished, 0.0f, false);

        AudioManager.Instance.PlayOneShot(AudioClips.POWERUP_RANDOMISER_MOVE, (int)AudioManager.Channels.EFFECTS, 1.0f);
    }

    public void PlayHighlightSelected(GameObject go)
    {
        UIAnimator animator = go.GetComponent<UIAnimator>();
        animator.PlayAnimation(SELECTED_ANIM_NAME, OnSelectionFinished, 0.0f, false);
    }

    void OnSelectionFinished()
    {
        // With numberOfHighlightAnimations set to 3, Selected plays three times: once from
        // HandleTimerFinished and twice from here.
        m_maxFlashTimes--;

        if (m_maxFlashTimes > 0)
        {
            PlayHighlightSelected(m_currentRandPowerUp);
        }
        else
        {
            // Spin again is offered only when at least two buttons still have weight, that is, one
            // besides the current pick.
            m_spinAgainButton.SetActive(m_remainingOptionsCount > 1);
            ShowConfirmOrSpinAgainButtons(true);
        }
    }

    void HandlePowerUpPicked()
    {
        // The reported type comes from the PowerUpMenuItem on the chosen button, not from its
        // index.
        PowerUpMenuItem item = m_buttons[m_chosenPowerup].GetComponent<PowerUpMenuItem>();
        m_selectedCallback(item.GetItemType());

        string powerUpTypeString = item.GetItemType().ToString();
        powerUpTypeString = powerUpTypeString.ToLower();

        SendAnalytics(powerUpTypeString);
    }

    private int ChoosePowerupAtRandom()
    {
        // Weighted draw: with weights [0.5, 0.3, 0.2], no exclusion and Random.value 0.6, the
        // target is 0.6 against running sums 0.5 and 0.8, giving index 1; with index 1 excluded
        // the total is 0.7, the target 0.42, giving index 0.
        float[] tempProbabilities = new float[m_powerupProbabilities.Length];
        float totalProbabilities = 0.0f;

        m_remainingOptionsCount = 0;
        for (int i = 0; i < m_powerupProbabilities.Length; i++)
        {
            if(i == m_chosenPowerup)
            {
                tempProbabilities[i] = 0;
            }
            else
            {
                tempProbabilities[i] = m_powerupProbabilities[i];
                if (tempProbabilities[i] > 0)
                {
                    m_remainingOptionsCount++;
                }
            }
            totalProbabilities += tempProbabilities[i];
        }

        if(totalProbabilities == 0.0f)
        {
            // With nothing else weighted, the excluded index is returned again, so the same button
            // stays lit.
            return m_chosenPowerup;
        }
        
        float probabilityOfTurn = UnityEngine.Random.value * totalProbabilities;

        float currProb = 0.0f;
        for(int i = 0; i < tempProbabilities.Length; i++)
        {
            currProb += tempProbabilities[i];
            if(probabilityOfTurn <= currProb)
            {
                m_chosenPowerup = i;
                break;
            }
        }

        return m_chosenPowerup;
    }

    public override void OnSpinAgainPressed()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
        }
        else
        {
            AdsManager.Instance.ShowUserRequestedAd(result =>
                {
                    switch (result)
                    {
                        case AdsManager.VideoResult.FailedNoInternet:
                            PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
                            break;

                        case AdsManager.VideoResult.Finished:
                            SuccessfulSpinAgain();
                            break;

                        default:
                            // A skipped or failed video gives no respin: the pick stays, to be used.
                            break;
                    }
                }, AD_LOCATION);
        }
    }

    private void SuccessfulSpinAgain()
    {
        base.OnSpinAgainPressed();

        StopHighlightingPowerup();

        // The rejected pick keeps zero weight for the rest of this popup and is dimmed to
        // ALPHA_VALUE.
        m_powerupProbabilities[m_chosenPowerup] = 0;
        CanvasGroup canvas = m_buttons[m_chosenPowerup].GetComponent<CanvasGroup>();
        canvas.alpha = ALPHA_VALUE;
        ShowConfirmOrSpinAgainButtons(false);

        StartRandomSelectionSequence();
    }

    public override void OnUsePowerupPressed()
    {
        base.OnUsePowerupPressed();

        ShowConfirmOrSpinAgainButtons(false);
        HandlePowerUpPicked();
    }
}
