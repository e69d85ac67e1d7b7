using Core;
using Core.Utils;
using System.Collections.Generic;
using UnityEngine;

public class DeathLineFTUE : MonoBehaviour
{
    [SerializeField]
    private GameObject m_pointyHand;

    public void Init(List<GameObject> pegs)
    {
        // The cannon stays locked until OnClosePress unlocks it.
        MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowed(false);
    }

    /// <summary>
    /// Marks the overlay as seen and unlocks the cannon before asking the FTUE manager to remove
    /// it.
    /// </summary>
    public void OnClosePress()
    {
        //save that we have seen this
        MonoSingleton<SaveHelpers>.Instance.SetHasSeenDeathLineFTUE();

        //set the cannon to be interactable
        MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowed(true);

        //get the FTUE manager to remove us - this will be the tidiest method going forward
        MonoSingleton<FTUEManager>.Instance.RemoveDeathLineFTUE();

        Core.Analytics.Dispatcher.SendEvent("about_to_die_shown");
    }
}
