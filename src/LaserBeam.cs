using UnityEngine;

/// <summary>
/// The laser cannon's shot: it leaves the cannon along the aim, destroys every peg it touches
/// without slowing, and ends the turn like a ball when it leaves the board.
/// </summary>
public class LaserBeam : Ball
{
	private Vector3 m_direction;
	private float m_force;

	public void OnFire(Vector3 direction, float force)
	{
		m_direction = direction;
		m_force = force;

		Cannon cannon = GetComponentInParent<Cannon>();
		transform.SetParent(GameManager.Instance.GetBallTransform(), true);
		Initialise(cannon, direction, force);
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		if (Physics2D.autoSimulation && coll.gameObject.tag == "PEG")
		{
			coll.gameObject.GetComponent<Peg>().PerformDeathFromExplosion();
			SetVelocity(m_direction, m_force);
		}
	}
}
