/*
 * Plays a one-shot kill animation on a peg effect, turns it in the screen plane, and destroys it
 * when the animation ends.
 */
using UnityEngine;
using UI;

public class DeathPegVFX : MonoBehaviour
{
    const string ANIM_DEFAULT = "Default";
    const string ANIM_KILLBALL = "KillBall";

    [SerializeField] UIAnimator m_anim;

    public void PlayHitVFX(Quaternion rot)
    {
        // Keeping only z and w limits the rotation to the Z axis.
        rot.x = 0;
        rot.y = 0;

        m_anim.PlayAnimation(ANIM_KILLBALL, OnHitAnimFinished, 0);
        gameObject.transform.rotation = rot;
    }

    void OnHitAnimFinished()
    {
        Destroy(gameObject);
    }
}
