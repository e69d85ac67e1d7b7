/*
 * Base for the game's behaviours: empty virtual Unity callbacks for subclasses to override, and a
 * delayed call run as a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Core.Utils
{
	public class BaseBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		/// <summary>
		/// The delay is in scaled seconds, since WaitForSeconds follows Time.timeScale; as a
		/// coroutine the call is lost if this object is deactivated or destroyed first.
		/// </summary>
		protected void Invoke(Action method, float delay)
		{
			StartCoroutine(InvokeAfter(method, delay));
		}

		private IEnumerator InvokeAfter(Action method, float delay)
		{
			yield return new WaitForSeconds(delay);
			method();
		}
	}
}
