/*
 * Explodes the ball on its first contact with a peg while automatic physics is running. Every
 * PEG-tagged collider with a Peg component inside the configured explosive radius dies. The ball
 * then disables its collider, freezes its body and plays the explode animation, reporting itself
 * dead to its delegate when that ends. While alive it turns each frame to face against its travel.
 */
using Core.Localisation;
using Core.Utils;
using PlinkoCore;
using TMPro;
using UnityEngine;

public class ExplosiveBall : Ball
{
    private const string ANIM_EXPLODE = "Explode";
    private const string ANIM_STARTSTATE = "StartState";

    private Rigidbody2D m_rigidbody;

    [SerializeField]
    private TextMeshPro m_boomText;

    protected override void Awake()
    {
        base.Awake();

        // The rigidbody is fetched only if it is not already assigned.
        if (m_rigidbody == null)
        {
            m_rigidbody = gameObject.GetComponent<Rigidbody2D>();
        }

        m_boomText.SetText(TextManager.Get("ExplosiveBall.Boom"));
    }

    public void OnCollisionEnter2D(Collision2D coll)
    {
        // With simulated physics this handler does nothing.
        if (Physics2D.autoSimulation)
        {
            if (coll.gameObject.tag == "PEG")
            {
                // The pegs are gathered before Explode turns the collider off and freezes the
                // body.
                FindAllPegsWithinExplosiveDistance();
                Explode();

                MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.P_BOMB_HITANDEXPLODE, (int)Core.Audio.AudioManager.Channels.EFFECTS, 1f);
            }
        }
    }

    private void FindAllPegsWithinExplosiveDistance()
    {
        PlinkoServerObject.PlinkoGameSettings settings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        float l_range = settings.ballSettings.explosiveRadius;
        Collider2D[] l_hit = Physics2D.OverlapCircleAll(transform.position, l_range);

        if (l_hit == null || l_hit.Length == 0)
            return;

        //Go through all pegs within the collider and Process their Status Effect
        foreach (Collider2D l_collider in l_hit)
        {
            // Colliders without the PEG tag or a Peg component are skipped.
            if (l_collider.gameObject.tag == "PEG")
            {
                Peg peg = l_collider.gameObject.GetComponent<Peg>();
                if (peg != null)
                {
                    peg.PerformDeathFromExplosion();
                }
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        RotateToFaceDirection();
    }

    private void RotateToFaceDirection()
    {
        if (m_rigidbody != null)
        {
            // This code rotates the ball to face against its direction of travel.
            transform.rotation = Quaternion.LookRotation(Vector3.forward, -m_rigidbody.velocity);
        }
    }

    private void Explode()
    {
        CircleCollider2D col = GetComponent<CircleCollider2D>();
        // Disabling the collider stops any later contact from starting a second explosion.
        col.enabled = false;

        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        // A static body stops moving while the animation plays.
        rb.bodyType = RigidbodyType2D.Static;

        m_uiAnimator.PlayAnimation(ANIM_EXPLODE, FinishedExplode);
    }

    private void FinishedExplode()
    {
        m_delegate.BallDead(this);
    }
}
