/*
 * Picks a power-up with a slot-machine style spin: the result is drawn first from a weighted
 * table, the strip of cells is arranged so the chosen icon sits in the second-to-last cell, and
 * then the Spin animation plays. When it ends, the name is shown. If respins are allowed and some
 * weight remains, the player can use the pick or watch an advert to respin; otherwise the pick is
 * used when the Result animation ends. Each drawn index has its weight zeroed, so a respin does
 * not land on an earlier result.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Core.Utils;
using Core.Utils.MathUtils;
using UI;
using System;
using Core.Localisation;
using Core.Analytics;
using Core.Ads;
using Core.Audio;

public class PowerUpSelectionSpinner : PowerUpSelection
{
    private const string SPIN_ANIM_NAME = "Spin";
    private const string RESULT_ANIM_NAME = "Result";

    private const float RESPIN_CHANGE_IMAGE_DELAY = 2.0f;

    [SerializeField]
    private PowerUpSelectionSpinnerCell[] m_lastFewCells;

    [SerializeField]
    private Text m_powerUpNameText;
    [SerializeField]
    private string[] m_powerupNames;

    [SerializeField]
    private PowerUpSelectionSpinnerCell[] m_firstThreeCells;

    private Action<GameManager.PowerUpType> m_selectedCallback;

    private float[] m_powerupProbabilities;
    /// <summary>
    /// Stays -1 until the first draw, so the repeat check in ChoosePowerupAtRandom does not reject
    /// any index on that draw.
    /// </summary>
    private int m_chosenPowerup = -1;
    private GameManager.PowerUpType m_chosenPowerUpType;

    private const string AD_LOCATION = "PowerUpSelectionSpinner";

    //初始化
    public override void Initialise(Action<GameManager.PowerUpType> selectedAction, Action cancelAction, PowerUpAvailable.PowerUpReason powerUpReason)
    {         
        m_selectedCallback = selectedAction;
        m_powerUpReason = powerUpReason;

        ShowConfirmOrSpinAgainButtons(false);

        PlinkoServerObject.PlinkoGameSettings gameSetting = PlinkoGameSettingsManager.Instance.GetGameSettings();
        PlinkoServerObject.PlinkoGameSettings.PowerUpSettings powerUpGameSettings = gameSetting.powerUpSettings;

        int numUses = SaveDataManager.GetInt("power_up_num_uses");
        int numProbabilities = powerUpGameSettings.probabilities.Length;
        // Same clamped table choice as the randomiser: once uses pass the last table, the last
        // table keeps being used.
        int probabilityIndex = Mathf.Min(numUses, numProbabilities - 1);

        float[] tempProbabilities = powerUpGameSettings.probabilities[probabilityIndex].turnProbabilities;
        m_powerupProbabilities = new float[tempProbabilities.Length];

        for (int i = 0; i < tempProbabilities.Length; i++)
        {
            m_powerupProbabilities[i] = tempProbabilities[i];
        }

        ChoosePowerupAtRandom();
        // Zeroing the drawn weight rules it out of later respins and lets HasChanceOfAnoterPowerUp
        // tell whether a respin could land anywhere.
        m_powerupProbabilities[m_chosenPowerup] = 0;

        
        ApplyImageChangeForChosenPowerUp();
        PlaySpinningAnim();
    }

    void ApplyImageChangeForChosenPowerUp()
    {
        // Cells show the type equal to their index, except for a swap: the second-to-last cell
        // shows the chosen type and the cell at the chosen index shows the other type. With 9
        // cells and chosen type 3, cell 7 shows type 3 and cell 3 shows type 7.
        for (int i = 0; i < m_lastFewCells.Length; i++)
        {
            PowerUpSelectionSpinnerCell cell = m_lastFewCells[i];

            if (i == m_lastFewCells.Length - 2)
            {
                cell.EnableIcon(m_chosenPowerUpType);
                continue;
            }
            if (i == ((int)m_chosenPowerUpType))
            {
                cell.EnableIcon((GameManager.PowerUpType)m_lastFewCells.Length - 2);
                continue;
            }

            cell.EnableIcon((GameManager.PowerUpType)i);
        }
    }

    private void SetStartImagesFromLastSpin()
    {
        // Copies the types of the last three cells into the first three cells before the next spin
        // plays.
        PowerUpSelectionSpinnerCell cell1 = m_firstThreeCells[0];
        PowerUpSelectionSpinnerCell cell2 = m_lastFewCells[m_lastFewCells.Length - 3];
        cell1.EnableIcon(cell2.GetPowerUpType());

        PowerUpSelectionSpinnerCell cell11 = m_firstThreeCells[1];
        PowerUpSelectionSpinnerCell cell22 = m_lastFewCells[m_lastFewCells.Length - 2];
        cell11.EnableIcon(cell22.GetPowerUpType());

        PowerUpSelectionSpinnerCell cell111 = m_firstThreeCells[2];
        PowerUpSelectionSpinnerCell cell222 = m_lastFewCells[m_lastFewCells.Length - 1];
        cell111.EnableIcon(cell222.GetPowerUpType());      
    }

    private bool HasChanceOfAnoterPowerUp()
    {
        for (int i = 0; i < m_powerupProbabilities.Length; i++)
        {
            float probability = m_powerupProbabilities[i];

            if (probability > 0)
            {
                return true;
            }
        }

        return false;
    }

    void ChoosePowerupAtRandom()
    {
        int chosenPowerUp = -1;
        
        // Cumulative weighted draw over m_powerupProbabilities, repeated while it returns the
        // previous pick's index.
        do
        {
            float totalProbabilities = 0.0f;

            for (int i = 0; i < m_powerupProbabilities.Length; i++)
            {
                totalProbabilities += m_powerupProbabilities[i];
            }

            float probabilityOfTurn = UnityEngine.Random.value * totalProbabilities;

            float currProb = 0.0f;
            for (int i = 0; i < m_powerupProbabilities.Length; i++)
            {
                currProb += m_powerupProbabilities[i]; 
                if (probabilityOfTurn <= currProb)
                {
                    chosenPowerUp = i;
                    break;
                }
            }

        } while (m_chosenPowerup == chosenPowerUp);

        m_chosenPowerup = chosenPowerUp;

        if (m_chosenPowerup != -1)
        {
            // The index is cast straight to PowerUpType, so the probability table, m_powerupNames
            // and the cells must all follow the enum's order.
            m_chosenPowerUpType = (GameManager.PowerUpType)m_chosenPowerup;
        }
    }

    //播放旋转动画
    public void PlaySpinningAnim()
    {
        GameManager.Instance.SetCannonInteractionAllowed(false);

        UIAnimator animator = GetComponent<UIAnimator>();
        animator.PlayAnimation(SPIN_ANIM_NAME, OnSpinFinished, 0.0f, false);
    }

    void OnSpinFinished()
    {
        AudioManager.Instance.PlayOneShot(AudioClips.POWERUP_SPINNER_SELECTED, (int)AudioManager.Channels.EFFECTS, 1.0f);

        // m_powerupNames holds text keys, indexed by type and resolved through TextManager.
        string powerUpString = m_powerupNames[(int)m_chosenPowerUpType];
        m_powerUpNameText.text = TextManager.Get(powerUpString);

        UIAnimator animator = GetComponent<UIAnimator>();
        animator.PlayAnimation(RESULT_ANIM_NAME, OnResultFinished, 0.0f, false);

        PlinkoServerObject.PlinkoGameSettings gameSetting = PlinkoGameSettingsManager.Instance.GetGameSettings();
        // When a respin is possible, the result waits for Use or Spin again; otherwise
        // OnResultFinished applies the pick automatically.
        if (gameSetting.powerUpSettings.allowRespin && HasChanceOfAnoterPowerUp())
        {
            animator.PlayAnimation(RESULT_ANIM_NAME, null, 0.0f, false);
            ShowConfirmOrSpinAgainButtons(true);
        }
        else
        {
            animator.PlayAnimation(RESULT_ANIM_NAME, OnResultFinished, 0.0f, false);
        }
    }

    void OnResultFinished()
    {
        HandlePowerUpPicked();
    }

    void HandlePowerUpPicked()
    {
        m_selectedCallback(m_chosenPowerUpType);

        string powerUpTypeString = m_chosenPowerUpType.ToString();
        powerUpTypeString = powerUpTypeString.ToLower();

        SendAnalytics(powerUpTypeString);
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

        ShowConfirmOrSpinAgainButtons(false);
        // The new draw is made and zeroed before the spin starts, and the last cells are
        // rearranged for it only RESPIN_CHANGE_IMAGE_DELAY seconds into the spin.
        ChoosePowerupAtRandom();
        m_powerupProbabilities[m_chosenPowerup] = 0;

        SetStartImagesFromLastSpin();
        PlaySpinningAnim();
        StartCoroutine(DelaySetImageForChosenPowerUp());
    }

    IEnumerator DelaySetImageForChosenPowerUp()
    {
        yield return new WaitForSeconds(RESPIN_CHANGE_IMAGE_DELAY);
        ApplyImageChangeForChosenPowerUp();
    }

    public override void OnUsePowerupPressed()
    {
        // The base call hides the button group; then the pick is reported and the analytics event
        // sent.
        base.OnUsePowerupPressed();

        HandlePowerUpPicked();
    }
}
