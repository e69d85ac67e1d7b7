using Core.Utils;
using UnityEngine;

public class DeathPeg : Peg
{
    [SerializeField]
    private GameObject m_deathVFX;

    [SerializeField]
    private Transform m_VFXSpawn;

    /// <summary>
    /// Collisions need to be handled in a certain order. As this is an onCollisionEnter2D, we need to handle the status 
    /// effect on the ball before the ball kills itself.
    /// </summary>
    /// <param name="coll"></param>
    protected override void OnCollisionEnter2D(Collision2D coll)
    {
        Ball ball = coll.gameObject.GetComponent<Ball>();

        // Effects and the ball's death run only in the normal physics step. In a manually stepped
        // run the ball is only stopped and given the contact.
        if (Physics2D.autoSimulation)
        {
            if (ball != null && ball.tag == "BALL")
            {
                // With no contacts the effect is skipped, but the ball still dies.
                if (coll.contacts.Length != 0)
                {
                    // If the collision was with a ball we can use some of the cheap maths done by the physics engine to provide
                    // an algorithm that supplies us with a broad direction for the visual effect.
                    Quaternion l_rot = Quaternion.FromToRotation(transform.up, -coll.contacts[0].normal);
                    GameObject vfx = Instantiate<GameObject>(m_deathVFX, m_VFXSpawn);
                    DeathPegVFX deathVfx = vfx.GetComponent<DeathPegVFX>();
                    deathVfx.PlayHitVFX(l_rot);
                }

                // Runs after the effect has been placed but before the game-over check. If this
                // call ends the game, no hit sound plays.
                ball.DeathPegCollision();

                if (!MonoSingleton<GameManager>.Instance.IsGameOver())
                {
                    MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.PEG_DEATH_HIT, 5, 1f);
                }
            }
        }
        else
        {
            // Simulated physics, so stop the ball and hand it the contact point
            if (ball != null && ball.tag == "BALL")
            {
                if (coll.contacts != null && coll.contacts.Length > 0)
                {
                    // Velocity is zeroed before the hand-off, so the simulated ball stops at this
                    // peg.
                    ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    ContactPoint2D contactPoint = coll.contacts[0];
                    ball.SimulatedPhysicsCollisionWithPeg(contactPoint);
                }
            }
        }
    }
}
