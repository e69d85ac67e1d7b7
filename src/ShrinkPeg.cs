/*
 * Peg that shrinks balls. With automatic physics, a tagged ball hit sets the ball's scale to the
 * configured shrink size and plays a sound. Under manual simulation it passes only the first
 * contact point to the ball's simulated peg collision.
 */
using Core.Audio;
using Core.Utils;
using UnityEngine;

public class ShrinkPeg : Peg
{
    protected override void OnCollisionEnter2D(Collision2D coll)
    {
		Ball ball = coll.gameObject.GetComponent<Ball>();

		if(Physics2D.autoSimulation)
		{
	        if (coll.gameObject.tag == "BALL" && ball != null)
	        {
				PlinkoServerObject.PlinkoGameSettings settings = PlinkoGameSettingsManager.Instance.GetGameSettings();
	            float size = settings.pegSpawnSettings.shrinkPegSize;
				// The scale is set outright, not multiplied, so repeat hits don't compound: a size
				// of 0.5 always yields 0.5.
				ball.transform.localScale = new Vector2(size, size);
				MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.PEG_SHRINK_HIT, SoundGroups.SFX_GAMEPLAY);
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
						ContactPoint2D contactPoint = coll.contacts[0];
						ball.SimulatedPhysicsCollisionWithPeg(contactPoint);
					}
				}	
			}
		}
    }
}
