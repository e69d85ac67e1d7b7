/*
 * Peg that stops balls. With automatic physics it zeroes a ball's velocity and plays a sound only
 * once per ball, using the ball's record of hit peg instance IDs. Under manual simulation it
 * zeroes the velocity on every contact, then hands the first contact point to the ball's simulated
 * peg collision.
 */
using Core.Audio;
using Core.Utils;
using UnityEngine;

public class SlowPeg : Peg
{
    protected override void OnCollisionEnter2D(Collision2D coll)
    {
		Ball ball = coll.gameObject.GetComponent<Ball>();

		if(Physics2D.autoSimulation)
		{
	        if (coll.gameObject.tag == "BALL" && ball != null)
	        {
				if(!ball.HasBallCollidedBefore(gameObject.GetInstanceID()))
				{
					ball.AddHitPeg(gameObject.GetInstanceID());
		            ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
					MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.PEG_SNAIL_HIT, SoundGroups.SFX_GAMEPLAY);
				}
	        }
		}
		else
		{
			if(coll.gameObject.tag == "BALL" && ball != null)
			{
				if(coll.contacts != null)
				{
					if(coll.contacts.Length > 0)
					{
						ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
						ContactPoint2D contactPoint = coll.contacts[0];
						ball.SimulatedPhysicsCollisionWithPeg(contactPoint);
					}
				}	
			}
		}
    }
}
