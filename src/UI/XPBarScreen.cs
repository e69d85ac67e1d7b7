/*
 * When the game settings turn the XP system on, Start creates an XP bar copy on the shared alert
 * canvas. The screen's enable, disable and destroy events then set that copy's visibility and
 * lifetime. HideXPBar may run before Start, and its stored flag decides whether the copy starts
 * out visible.
 */
using Core.Analytics;
using Core.Utils;
using Evrario;
using KangaObjects;
using UnityEngine;
using UnityEngine.Video;

namespace UI
{
    public class XPBarScreen : Screen
    {
        [SerializeField]
        private XPBar m_XPBar;
        protected XPBar m_XPBarGO;
        /// <summary>
        /// Remembers the last HideXPBar request so that a bar created later in Start follows it.
        /// </summary>
        private bool m_xpBarIsHidden = false;

        protected override void Start()
        {
            base.Start();

            GameSettings gameSettings = GameSettingsManager.Instance.GetGameSettings();
            GameSettings.XPSystemSettings xpSystemSettings = gameSettings.xpSystemSettings;
            if (xpSystemSettings.xpSystemOn)
            {
                Canvas alertCanvas = ScreenManager.Instance.GetCanvas();

                if (m_XPBar != null)
                {
                    // The copy is parented to the alert canvas rather than to this screen, so
                    // OnDestroy has to destroy it explicitly.
                    m_XPBarGO = Instantiate(m_XPBar, alertCanvas.transform);
                    m_XPBarGO.gameObject.SetActive(!m_xpBarIsHidden);
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (m_XPBarGO != null && m_XPBarGO.gameObject != null)
            {
                Destroy(m_XPBarGO.gameObject);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (m_XPBarGO != null)
            {
                m_XPBarGO.gameObject.SetActive(false);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_XPBarGO != null)
            {
                m_XPBarGO.gameObject.SetActive(true);
                // Refreshes the bar's values each time the screen becomes active again.
                m_XPBarGO.SetValues();
            }
        }


        public void HideXPBar( bool isHidden = true )
        {
            if (m_XPBarGO != null)
            {
                m_XPBarGO.gameObject.SetActive(!isHidden);
            }

            m_xpBarIsHidden = isHidden;
        }

        public void ShowXPBarOnTop()
        {
            if (m_XPBarGO != null)
            {
                Transform barParent = m_XPBarGO.gameObject.transform.parent;
                // This index lies beyond the last child, which moves the bar after its siblings so
                // it draws on top.
                m_XPBarGO.gameObject.transform.SetSiblingIndex(barParent.childCount + 1);
                m_XPBarGO.SetInitBar();
            }
        }
    }
}
