/*
 * Exposes debug actions for UI buttons and fields. They clear or force level progress, jump to a
 * level, and grant XP, power-ups and every inventory item. They also dump the game settings as
 * JSON, resize the cannon's aim history and send an analytics request. Each public method acts
 * directly on the singletons. OnPowerUpChanged stores the dropdown choice that GivePowerUp later
 * sends.
 */
using UnityEngine;
using Core.Utils;
using UnityEngine.UI;
using Evrario;
using System;
using Core.Silo;
using System.Collections;
using System.Collections.Generic;
using EvrarioObjects;
using Evrario.Market;
using EvrarioPurchasing;
using Evrario.Achievement;
using Core.Audio;
using Core.Local;
using EvrarioRequests;
using UnityEngine.Purchasing;
using Core.Signals;
using Ionic.Zip;
using Core.Analytics;
using Core.Race;
using Core.XP;
using Level = PlinkoServerObject.Level;

public class DebugGUI : MonoBehaviour
{
    [SerializeField]
    InputField m_jsonSettingsInput;

    [SerializeField]
    InputField m_cannonAimHistory;

    [SerializeField]
    Dropdown m_dropdown;

    [SerializeField] Text m_applicationVersionText;
    [SerializeField] Text m_framerateText;
    [SerializeField] InputField m_levelField;

    int m_selectedPowerup;

    void Start()
    {
        // Destroy takes effect at the end of the frame, so the panel is removed after its first
        // Start while the two text assignments below still run.
        Destroy(gameObject);

        m_framerateText.text = "Target Framerate = " + Application.targetFrameRate;
        m_applicationVersionText.text = "Version = 1.3.4.1457";
    }

    public void ClearLevelSave()
    {
        MonoSingleton<SaveHelpers>.Instance.ClearChallengeData();
    }

    public void UnlockAllLevels()
    {
        List<Level> levels = MonoSingleton<LevelManager>.Instance.GetLevels();
        int maxLevel = levels.Count;
        // Passes one past the level count, for example 51 when there are 50 levels.
        MonoSingleton<SaveHelpers>.Instance.ChallengeCompleted(maxLevel + 1);
    }

    public void ShowSettings()
    {
        // The second argument makes the JSON pretty-printed.
        m_jsonSettingsInput.text = JsonUtility.ToJson(MonoSingleton<Evrario.GameSettingsManager>.Instance.GetGameSettings(), true);
    }

    public void SetCannonAimHistory( string value)
    {
        // Uses the first active Cannon found. int.Parse throws on text that isn't an integer.
        Cannon cannon = FindObjectOfType(typeof(Cannon)) as Cannon;
        cannon.SetAimHistorySize(int.Parse(value));
    }

    public void GivePowerUp()
    {
        // The dropdown index is cast straight to the enum, so the option order must match the
        // enum's values.
        GameManager.PowerUpType type = (GameManager.PowerUpType)m_selectedPowerup;
        GameEvents.SendPowerUpSelectedEvent(type);
    }

    public void OnPowerUpChanged()
    {
        m_selectedPowerup = m_dropdown.value;
    }

    public void UpdateSettings()
    {
    }

    public void GiveXP()
    {
        MonoSingleton<XPManager>.Instance.GiveXP(100);
    }

    public void ForceActivateAnalytics()
    {
        ArrayList array = new ArrayList();
        EvrarioAnalytics.AnalyticsOptions options = new EvrarioAnalytics.AnalyticsOptions(array, true);
        EvrarioAnalytics.Send(options, ForceAnalyticsFailCallback, ForceAnalyticsSuccessCallback);

    }

    void ForceAnalyticsSuccessCallback(Evrario.ResponseObjectHandler objHandler)
    {

    }

    void ForceAnalyticsFailCallback(Hashtable errorTable)
    {

    }

    public void UnlockAllItems()
    {
        List<InventoryItemAccessor> accessors = MonoSingleton<InventoryItemThemeManager>.Instance.GetAllAccessors();

        for(int i =0; i < accessors.Count; i++)
        {
            // Accessors with no matching inventory item are skipped. Each item that is found gets
            // a transaction of one unit, keyed by its code.
            InventoryItem item = MonoSingleton<InventoryItemManager>.Instance.GetInventoryItemWithClientID(accessors[i].clientID);

            if (item != null)
            {
                MonoSingleton<MutationHistoryManager>.Instance.DoInventoryTransaction(item.code, 1);
            }
        }
    }

    public void GoToLevel()
    {
        int level = int.Parse(m_levelField.text);

        // Marks the level as completed before loading the same index. Field text that isn't a
        // number makes int.Parse throw before either step.
        MonoSingleton<SaveHelpers>.Instance.ChallengeCompleted(level);

        Level challengeLevel = MonoSingleton<LevelManager>.Instance.GetLevelFromIndex(level);
        MonoSingleton<GameManager>.Instance.LoadChallengeLevel(challengeLevel);
    }
}
