/*
 * Popup asking the player to upgrade: on creation it logs an analytics event with a fixed version
 * string, and its button handler opens a download page.
 */
using Core.Analytics;
using Core.Utils;
using UnityEngine;

namespace UI.Popups
{
    public class PopupForceUpgrade : PopupBase
    {
        public const string PREFAB_NAME = "Prefabs/Popups/ForceUpgradePopup";

        protected override void Awake()
        {
            base.Awake();

            Dispatcher.SendEvent("forced_upgrade_popup", "game_edition_version", "1.3.4.1457");
        }

        public void OnUpgradePressed()
        {
            Application.OpenURL("https://downloads.example/gallery/index.html");
        }
    }
}
