/*
 * Fills a tutorial card that describes one power-up type with a localised title, a description and
 * the matching icon. OnContinuePressed closes the card through FTUEManager and saves that this
 * type's description has been viewed.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Utils;
using Core.Localisation;

public class PowerUpDescriptionFTUE : MonoBehaviour
{
    [SerializeField]
    private Text m_title;

    [SerializeField]
    private Text m_desc;

    [SerializeField]
    private GameObject[] m_powerUpSprites;

    private GameManager.PowerUpType m_powerUp;

    //提示道具
    public void Init(GameManager.PowerUpType powerUp)
    {
        // Saved by OnContinuePressed as passed in, even when the default branch showed the bumper
        // card instead.
        m_powerUp = powerUp;
        // Each type has its own text keys and a fixed slot in m_powerUpSprites, indices 0 to 6
        // (CANNON_LASER shows slot 4), so the array needs at least seven entries in that order;
        // sprites are only switched on here, never off.
        switch (m_powerUp)
        {
            case GameManager.PowerUpType.BASKET_BUMPER:
                m_title.text = TextManager.Get("FTUEPowerUp.BumperTitle");
                m_desc.text = TextManager.Get("FTUEPowerUp.BumperDesc");
                m_powerUpSprites[0].SetActive(true);
                break;

            case GameManager.PowerUpType.BASKET_XL:
                m_title.text = TextManager.Get("FTUEPowerUp.XLTitle");
                m_desc.text = TextManager.Get("FTUEPowerUp.XLDesc");
                m_powerUpSprites[1].SetActive(true);
                break;

            case GameManager.PowerUpType.CANNON_EXPLOSIVE:
                m_title.text = TextManager.Get("FTUEPowerUp.ExplosiveTitle");
                m_desc.text = TextManager.Get("FTUEPowerUp.ExplosiveDesc");
                m_powerUpSprites[2].SetActive(true);
                break;

            case GameManager.PowerUpType.CANNON_EXTRA_AIM:
                m_title.text = TextManager.Get("FTUEPowerUp.ExtraAimTitle");
                m_desc.text = TextManager.Get("FTUEPowerUp.ExtraAimDesc");
                m_powerUpSprites[3].SetActive(true);
                break;

            case GameManager.PowerUpType.CANNON_LASER:
                m_title.text = TextManager.Get("FTUEPowerUp.LaserTitle");
                m_desc.text = TextManager.Get("FTUEPowerUp.LaserDesc");
                m_powerUpSprites[4].SetActive(true);
                break;

            case GameManager.PowerUpType.CANNON_SHOTGUN:
                m_title.text = TextManager.Get("FTUEPowerUp.ShotgunTitle");
                m_desc.text = TextManager.Get("FTUEPowerUp.ShotgunDesc");
                m_powerUpSprites[5].SetActive(true);
                break;

            case GameManager.PowerUpType.NO_BUDGE:
                m_title.text = TextManager.Get("FTUEPowerUp.NoBudgeTitle");
                m_desc.text = TextManager.Get("FTUEPowerUp.NoBudgeDec");
                m_powerUpSprites[6].SetActive(true);
                break;

            // Any other type falls back to the basket bumper text and icon.
            default:
                m_title.text = TextManager.Get("FTUEPowerUp.BumperTitle");
                m_desc.text = TextManager.Get("FTUEPowerUp.BumperDesc");
                m_powerUpSprites[0].SetActive(true);
                break;
        }
    }

    public void OnContinuePressed()
    {
        FTUEManager.Instance.RemovePowerUpDescFTUE();
        SaveHelpers.Instance.SetViewedPowerUpFTUE(m_powerUp);
    }
}
