/*
 * Wraps a physics ball that reports its end to a delegate. Initialise must come first, since it
 * sets the delegate, the launch velocity and the peg list. While the ball is live, FixedUpdate
 * keeps it from stalling. Trigger hits on a Finish or WINNER zone, or a death peg, call BallDead.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using Core.Audio;
using PlinkoCore;

public class Ball : PlinkoBaseBehaviour
{
	public interface IDelegate
	{
		void BallDead(Ball ball);
		void SimulatedBallCollision(ContactPoint2D contactPoint);
	}

	[SerializeField]
    private GameObject m_VFX_Winner;

    /// <summary>
    /// Peg ids this ball has touched, and null until Initialise. Duplicates are kept, and Remove
    /// drops only the first match.
    /// </summary>
    private List<int> m_collidedPegs;
    protected IDelegate m_delegate;

    //Peg Hit Tracking
    //--------------------
    public void AddHitPeg(int pegToAdd)
    {
        m_collidedPegs.Add(pegToAdd);
    }

    public void RemoveHitPeg(int pegToRemove)
    {
        m_collidedPegs.Remove(pegToRemove);
    }

    public bool HasBallCollidedBefore(int pegToCheck)
    {
        return (m_collidedPegs.Contains(pegToCheck));
    }

	private void FixedUpdate()
	{
		PlinkoServerObject.PlinkoGameSettings gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
		
		Rigidbody2D bodyRef = GetComponent<Rigidbody2D>();
		// Compares squared speed to avoid a square root. When the ball is too slow, only x is
		// replaced, by the configured minimum with x's sign kept, and y is left as is. Example:
		// with a threshold of 0.25, velocity (0.1, -0.2) gives 0.05, so x becomes +minimum; an x
		// of 0 also goes positive.
		if (bodyRef.velocity.sqrMagnitude < gameSettings.ballSettings.minimumValocitySqMagnitude)
		{
			Vector2 velocity = bodyRef.velocity;
			velocity.x = (velocity.x < 0.0f) ? gameSettings.ballSettings.applyHorizontalVelocityAsMinimum * -1.0f : gameSettings.ballSettings.applyHorizontalVelocityAsMinimum;
			bodyRef.velocity = velocity;
		}
	}

	public void Initialise(IDelegate myDelegate, Vector3 forceDir, float force)
    {
        m_delegate = myDelegate;
		Vector3 velocity = forceDir * force;

		Rigidbody2D bodyRef = GetComponent<Rigidbody2D>();
		bodyRef.velocity = new Vector2(velocity.x, velocity.y);

        m_collidedPegs = new List<int>();
    }

	public void SetVelocity(Vector3 forceDir, float fireForce)
	{
		Vector3 velocity = forceDir * fireForce;

		Rigidbody2D bodyRef = GetComponent<Rigidbody2D>();
		bodyRef.velocity = new Vector2(velocity.x, velocity.y);
	}

    public void OnTriggerEnter2D(Collider2D other)
    {
		// When physics is stepped by hand, triggers do nothing, so those steps neither score nor
		// end the ball.
		if (!Physics2D.autoSimulation)
		{
			return;
		}

        if (other.gameObject.tag == "Finish")
        {
            if (!MonoSingleton<GameManager>.Instance.IsGameOver())
            {
                MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.INGAME_BALL_OUT, 5, 1f);
            }
            m_delegate.BallDead(this);
        }

        if (other.gameObject.tag == "WINNER")
        {
			// The effect spawns one unit above the basket trigger and is parented to the game
			// manager's ball transform.
			GameObject vfxObj = Object.Instantiate(m_VFX_Winner, new Vector3(other.transform.position.x, other.transform.position.y + 1, other.transform.position.z), m_VFX_Winner.transform.rotation);
			vfxObj.transform.SetParent(MonoSingleton<GameManager>.Instance.GetBallTransform());

			if (!MonoSingleton<GameManager>.Instance.IsGameOver())
			{
				MonoSingleton<AudioManager>.Instance.Play(AudioClips.INGAME_BALL_IN_LONG, 4);
				MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.INGAME_BALL_IN, 5, 1f);
			}

            Basket basket = other.gameObject.GetComponentInParent<Basket>();
            basket.CapturedBall();

            m_delegate.BallDead(this);
        }
    }

	public void SimulatedPhysicsCollisionWithPeg(ContactPoint2D contactPoint)
	{
		m_delegate.SimulatedBallCollision(contactPoint);
	}

    public void DeathPegCollision()
    {
        m_delegate.BallDead(this);
    }
}
