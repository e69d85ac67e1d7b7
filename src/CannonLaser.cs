/*
 * Implements the laser variant of the cannon. Fire starts a charge animation and drains the shown
 * ball counter to zero over one second. It also starts staggered coroutines that create a single
 * laser object. When the charge animation ends, the laser fires along the first spawn point's
 * downward axis, and the pending coroutines and the laser reference are cleared. Aim previews turn
 * off peg-ball collisions so the plotted path passes through pegs.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Audio;
using UnityEngine;

public class CannonLaser : Cannon
{
	#region Constants
	private const string ANIM_STARTSTATE = "StartState";
	private const string ANIM_CHARGE = "Charge";
	/// <summary>
	/// Scales the stagger in CreateBall, so ball i waits i * 0.3 seconds.
	/// </summary>
	private const float CHARGE_ANIM_TIME = 3.0f;
	#endregion

	#region Debug TEMP
	private const float DECREASE_BALL_COUNT_TIME = 1.0f;
	#endregion

	#region Privates
	[SerializeField] private Transform m_LaserSpawn;
	[SerializeField] private LayerMask m_pegLayer;
	[SerializeField] private LayerMask m_BallLayer;

	[SerializeField] private UI.UIAnimator m_anim;
	[SerializeField] private GameObject m_prefabLaserToFire;
	[SerializeField] private GameObject m_chargeObject;
	[SerializeField] private GameObject m_chargePS;

	private GameObject m_prefabLaserGO;

	private bool m_firedLaser = false;
	private float m_numPerSecond;
	private float m_laserBallCount;
	#endregion

	public override bool ShouldSpecialCannonBeRemoved()
	{
		return true;
	}

	public override CannonController.CannonType GetCannonType()
	{
		return CannonController.CannonType.LASER;
	}

	protected override void Fire()
	{
		var ballCount = m_delegate.GetTotalBallCount();
		// The drain rate is per second; Update takes each frame's share with that frame's
		// deltaTime, so the counter empties in DECREASE_BALL_COUNT_TIME whatever the frame rate.
		m_numPerSecond = ballCount / DECREASE_BALL_COUNT_TIME;

		// The float counter builds up fractional per-frame decrements that the integer display
		// could not hold. It starts from the loaded count, while the drain rate comes from the
		// total count. For example, a total of 20 gives 20 per second, about 0.33 per frame at 60
		// fps.
		m_laserBallCount = m_loadedBallsCount;

		m_hasCannonFired = true;
		m_aimHistory.Clear();
		RemoveAllBounceBalls();
		ClearAllArcLines();

		GameEvents.SendCannonFiredEvent();

		GameManager.Instance.SetCannonInteractionAllowed(false);

		m_anim.PlayAnimation(ANIM_CHARGE, OnFireAnimFinished, 0f, false);

		// Every coroutine checks m_prefabLaserGO. Only the first to finish waiting finds it null
		// and instantiates; later ones see it already set.
		for (int i = 0; i < ballCount; i++)
		{

			StartCoroutine(CreateBall(i));
		}
	}

	public void OnFireAnimFinished()
	{
		FireLaser();
		m_anim.StopAnimator();

		m_chargePS.SetActive(false);
		m_chargeObject.SetActive(false);
	}

	protected override void Update()
	{
		base.Update();

		// Draining runs only after Fire and stops once the counter reaches zero.
		if (!m_firedLaser && m_hasCannonFired)
		{
			m_laserBallCount -= m_numPerSecond * Time.deltaTime;
			// The clamp stops the display going below zero when the last frame's subtraction
			// overshoots.
			m_loadedBallsCount = Mathf.Clamp(Mathf.FloorToInt(m_laserBallCount), 0, int.MaxValue);
			m_text.text = m_loadedBallsCount.ToString();

			if (m_loadedBallsCount <= 0)
			{
				m_firedLaser = true;

			}
		}
	}

	public override IEnumerator CreateBall(int index)
	{
		// For example, index 3 waits 3 * 0.1 * 3 = 0.9 seconds before checking for a laser.
		yield return new WaitForSeconds(index * 0.1f * CHARGE_ANIM_TIME);

		if (m_prefabLaserGO == null)
		{
			m_prefabLaserGO = Instantiate(m_prefabLaserToFire, m_LaserSpawn);
		}
	}

	private void FireLaser()
	{
		LaserBeam m_laserController = m_prefabLaserGO.GetComponent<LaserBeam>();
		// The laser goes opposite to the first spawn point's up vector, with the cannon's fire
		// force.
		m_laserController.OnFire(-m_spawnPos[0].transform.up, m_fireForce);
		// This volley's CreateBall calls still waiting would make lasers that never fire.
		StopAllCoroutines();
		// Clearing the reference lets the next volley's CreateBall instantiate a new laser.
		m_prefabLaserGO = null;

		AudioManager.Instance.PlayOneShot(AudioClips.P_LASER_FIRED, (int)AudioManager.Channels.EFFECTS, 1f);
	}

	public override Vector3[] PlotSimulate(GameObject simulatedBall, Vector2 pos, Vector2 velocity, int steps)
	{
		int ballLayer = LayerMaskToInt(m_BallLayer.value);
		int pegLayer = LayerMaskToInt(m_pegLayer.value);
		// Collisions are ignored only during the base simulation and are restored straight after,
		// so real balls still hit pegs.
		Physics2D.IgnoreLayerCollision(pegLayer, ballLayer, true);
		Vector3[] pathPoints = base.PlotSimulate(simulatedBall, pos, velocity, steps);
		Physics2D.IgnoreLayerCollision(pegLayer, ballLayer, false);

		return pathPoints;
	}

	private int LayerMaskToInt(int bitmask)
	{
		// Returns the index of the highest set bit. For example, 256 is shifted 8 times and gives
		// 8. Zero and negative masks skip the loop and give 31.
		int result = bitmask > 0 ? 0 : 31;
		while (bitmask > 1)
		{
			bitmask = bitmask >> 1;
			result++;
		}
		return result;
	}

	/// <summary>
	/// Named for use as an animation event during the charge animation.
	/// </summary>
	public void AnimEventPlayChargingSound()
	{
		AudioManager.Instance.PlayOneShot(AudioClips.P_LASER_CHARGED, (int)AudioManager.Channels.EFFECTS, 1f);
	}
}
