/*
 * Plays a state on the sibling Animator and, on each LateUpdate, fires the stored callback once
 * that state is no longer current. A new PlayAnimation replaces any pending callback, and
 * StopAnimator drops the callback without calling it.
 */
using System;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Plays the Animator's states by name and calls back once the played state has ended.
    /// </summary>
    public class UIAnimator : MonoBehaviour
    {
        private Animator m_animator;
        private string m_state;
        private Action m_onFinished;

        public Animator GetAnimator()
        {
            if (m_animator == null)
            {
                m_animator = GetComponent<Animator>();
            }
            return m_animator;
        }

        public void PlayAnimation(string state, Action onFinished = null, float normalizedTime = 0f, bool ignoreTimeScale = false)
        {
            Animator animator = GetAnimator();
            animator.enabled = true;
            if (ignoreTimeScale)
            {
                // This class never sets the mode back to scaled time, so a later call without
                // ignoreTimeScale still runs unscaled.
                animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            }
            animator.Play(state, 0, normalizedTime);
            m_state = state;
            m_onFinished = onFinished;
        }

        public void StopAnimator()
        {
            GetAnimator().enabled = false;
            m_onFinished = null;
        }

        private void LateUpdate()
        {
            if (m_onFinished != null && !GetAnimator().GetCurrentAnimatorStateInfo(0).IsName(m_state))
            {
                // Clearing the field first lets the callback play another state with its own
                // callback without that callback being wiped.
                Action onFinished = m_onFinished;
                m_onFinished = null;
                onFinished();
            }
        }
    }
}
