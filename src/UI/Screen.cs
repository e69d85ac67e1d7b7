/*
 * Base screen that fetches its UIAnimator on Awake and ignores back presses unless overridden.
 */
namespace UI
{
    public class Screen : Core.UI.Screen
    {
        protected UIAnimator m_uiAnimator;

        protected override void Awake()
        {
            base.Awake();
            m_uiAnimator = GetComponent<UIAnimator>();
        }

        public virtual void OnBackPressed() { }
    }
}
