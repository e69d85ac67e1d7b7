/*
 * Drives a Rigidbody2D in a loop through the serialized positions at constant speed, setting
 * velocity toward the current target each frame and moving on to the next one, wrapping to the
 * first, once within about 0.32 units of it.
 */
using UnityEngine;

public class MoveBetween : MonoBehaviour
{
	[SerializeField]
	private Vector3[] m_movePostions;
	[SerializeField]
	private float m_moveSpeed;
	private int m_currentMovePosIndex = -1;
	private Vector3 m_moveToPos;
	private Rigidbody2D m_rigidBody;

	protected void Awake()
	{
		m_currentMovePosIndex = 0;
		// Needs at least one position, since index 0 is read without a check.
		m_moveToPos = m_movePostions[m_currentMovePosIndex];
		m_rigidBody = gameObject.GetComponent<Rigidbody2D>();
	}

	void Update ()
	{
		Vector3 direction = m_moveToPos - transform.position;
		float mag = direction.sqrMagnitude;
		direction.Normalize();
		m_rigidBody.velocity = new Vector2(direction.x, direction.y) * m_moveSpeed;

		if(mag < 0.1f)
		{
			FindNextMoveToPos();
		}
	}

	private void FindNextMoveToPos()
	{
		m_currentMovePosIndex++;
		if(m_currentMovePosIndex >= m_movePostions.Length)
		{
			m_currentMovePosIndex = 0;
		}

		m_moveToPos = m_movePostions[m_currentMovePosIndex];
	}
}
