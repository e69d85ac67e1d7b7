/*
 * Watches for the left mouse button going down or up while there is no winner.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
	bool m_winner;

	public void Update()
	{
		if (m_winner == false)
		{
			if (Input.GetMouseButtonDown(0))
			{
			}
			else if (Input.GetMouseButtonUp(0))
			{
			}
		}
	}
}
