/*
 * Stores each frame's unscaled delta time so subclasses keep running when timeScale is changed.
 */
using UnityEngine;

namespace Core.Utils
{
	public class TimeScaleIndependentUpdate : MonoBehaviour
	{
		protected float deltaTime;

		protected virtual void Update()
		{
			deltaTime = Time.unscaledDeltaTime;
		}
	}
}
