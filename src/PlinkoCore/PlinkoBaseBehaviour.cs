/*
 * Base behaviour that caches the UIAnimator on the same GameObject and gives subclasses hooks to
 * add event handlers on Awake and remove them on OnDestroy.
 */
using UnityEngine;
using UI;
using Core.Utils;

namespace PlinkoCore
{
    public class PlinkoBaseBehaviour : RequestBaseBehaviour
    {
        protected UIAnimator m_uiAnimator = null;

        protected override void Awake()
        {
            base.Awake();

            m_uiAnimator = GetComponent<UIAnimator>();
            AddEventHandlers();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            RemoveEventHandlers();
        }

        protected virtual void AddEventHandlers() { }
        protected virtual void RemoveEventHandlers() { }
    }
}
