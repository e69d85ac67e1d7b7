/*
 * Popup showing a title and a body message; Init copies the two given strings into its serialized
 * Text fields.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Utils;
using Core.Analytics;
using Kanga.Multiplayer;

namespace UI.Popups
{
    public class GodMessagePopup : PopupBase
    {
        /// <summary>
        /// Resource path of the popup's prefab.
        /// </summary>
        public const string PREFAB_NAME = "Prefabs/Popups/GodMessagePopup";
        
        [SerializeField]
        private Text m_title;

        [SerializeField]
        private Text m_body;

        public void Init( string title, string body )
        {
            m_title.text = title;
            m_body.text = body;
        }
    }
}
