/*
 * Base popup for choosing a power-up: subclasses override Initialise and the two button handlers.
 * This class shows or hides the shared confirm/spin-again button group and sends the powerup_used
 * analytics event with the pick and the reason.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Utils;
using Core.Utils.MathUtils;
using UI;
using System;
using Core.Analytics;

public class PowerUpSelection : PopupBase
{
    [SerializeField]
    private GameObject m_confirmOrSpinAgainButtons;

    protected PowerUpAvailable.PowerUpReason m_powerUpReason;

    /// <summary>
    /// Empty here; each subclass stores the callback and reason and starts its own selection.
    /// </summary>
    public virtual void Initialise(Action<GameManager.PowerUpType> selectedAction, Action cancelAction, PowerUpAvailable.PowerUpReason powerUpReason)
    {
    }

    public virtual void OnSpinAgainPressed()
    {
        ShowConfirmOrSpinAgainButtons(false);
    }

    public virtual void OnUsePowerupPressed()
    {
        ShowConfirmOrSpinAgainButtons(false);
    }

    protected void ShowConfirmOrSpinAgainButtons(bool show)
    {
        m_confirmOrSpinAgainButtons.SetActive(show);
    }

    protected void SendAnalytics(string chosenPowerUpType)
    {
        List<Dispatcher.Param> myList = new List<Dispatcher.Param>();
        // Example: a VIDEO grant of CANNON_LASER sends id "cannon_laser" (lowercased by the
        // caller) and reason "video".
        string reason = m_powerUpReason.ToString().ToLower();
        myList.Add(new Dispatcher.Param("id", chosenPowerUpType));
        myList.Add(new Dispatcher.Param("reason", reason));
        Dispatcher.SendEvent("powerup_used", myList.ToArray());
    }
}
