/*
 * Drives a power-up tutorial hint based on the FTUE settings. If forcing is on, it blocks cannon
 * use and puts the power-up into tutorial mode until the button is pressed. Otherwise it lets the
 * hint expire on a timer.
 */
using Core.Utils;
using UnityEngine;

public class FTUEPowerUpHand : MonoBehaviour
{
    [SerializeField] float m_killInXSeconds;
    [SerializeField] GameObject m_forceBlocker;
    [SerializeField] PowerUpAvailable m_powerUpAvailable;

    // Start is called before the first frame update
    void Start()
    {
        PlinkoServerObject.PlinkoGameSettings settings = PlinkoGameSettingsManager.Instance.GetGameSettings();

        PlinkoServerObject.PlinkoGameSettings.FTUESettings ftueSettings = settings.ftueSettings;

        if (ftueSettings.forcePowerUpFTUE)
        {
            MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowed(false);
            m_forceBlocker.SetActive(true);
            m_powerUpAvailable.SetFTUE(true);
        }
        else
        {
            m_forceBlocker.SetActive(false);
            // The delay is in seconds, and the hint removes itself even if the power-up button is
            // never pressed.
            Destroy(gameObject, m_killInXSeconds);
        }
    }
    
    public void OnPowerUpButtonPress()
    {
        Destroy(gameObject);
    }
}
