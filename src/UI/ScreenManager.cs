/*
 * Loads screen prefabs from Resources as children of the root canvas and tracks them in a list
 * whose last entry is the top screen. A push hides the old top, a replace or pop destroys it, and
 * a pop then reactivates the new last entry. SetRootCanvas must be called before any load, because
 * LoadScreen parents each screen to that canvas's transform.
 */
using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Keeps the stack of screens under the root canvas; only the top screen is active.
    /// </summary>
    public class ScreenManager : MonoSingleton<ScreenManager>
    {
        private Canvas m_rootCanvas;
        private List<Screen> m_screens = new List<Screen>();

        public void SetRootCanvas(Canvas canvas)
        {
            m_rootCanvas = canvas;
        }

        public Canvas GetCanvas()
        {
            return m_rootCanvas;
        }

        /// <summary>
        /// With pushBehind the new screen goes under the top one, inactive until the top is popped.
        /// </summary>
        public Screen PushScreen(string path, bool pushBehind = false)
        {
            Screen screen = LoadScreen(path);
            Screen top = GetTopScreen();
            if (pushBehind && top != null)
            {
                // The new screen arrives as the last child and moves to the top's index, which
                // pushes the top one place later, so the top still draws over it.
                screen.transform.SetSiblingIndex(top.transform.GetSiblingIndex());
                screen.gameObject.SetActive(false);
                // Inserting at Count - 1 keeps the old top last: [A, B] becomes [A, C, B], so
                // popping B reveals C.
                m_screens.Insert(m_screens.Count - 1, screen);
            }
            else
            {
                if (top != null)
                {
                    top.gameObject.SetActive(false);
                }
                m_screens.Add(screen);
            }
            return screen;
        }

        /// <summary>
        /// With pushBehind the new screen is placed under the outgoing one until that is destroyed.
        /// </summary>
        public Screen ReplaceScreen(string path, bool pushBehind = false)
        {
            Screen top = GetTopScreen();
            Screen screen = LoadScreen(path);
            if (top != null)
            {
                if (pushBehind)
                {
                    screen.transform.SetSiblingIndex(top.transform.GetSiblingIndex());
                }
                // The outgoing top is destroyed rather than hidden, and the new screen stays
                // active as the only visible one.
                m_screens.Remove(top);
                Destroy(top.gameObject);
            }
            m_screens.Add(screen);
            return screen;
        }

        public Screen ReplaceAllScreens(string path)
        {
            foreach (Screen screen in m_screens)
            {
                Destroy(screen.gameObject);
            }
            m_screens.Clear();
            return PushScreen(path);
        }

        public void PopScreen()
        {
            // Needs at least one screen: with an empty list, top is null and top.gameObject
            // throws.
            Screen top = GetTopScreen();
            m_screens.Remove(top);
            Destroy(top.gameObject);

            top = GetTopScreen();
            if (top != null)
            {
                top.gameObject.SetActive(true);
            }
        }

        private Screen GetTopScreen()
        {
            return m_screens.Count > 0 ? m_screens[m_screens.Count - 1] : null;
        }

        private Screen LoadScreen(string path)
        {
            GameObject screen = Instantiate(Resources.Load<GameObject>(path), m_rootCanvas.transform, false);
            return screen.GetComponent<Screen>();
        }
    }
}
