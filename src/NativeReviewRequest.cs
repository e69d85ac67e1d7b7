/*
 * Coroutine that waits one frame and ends without calling either callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class NativeReviewRequest
{
	const float RETRY_OFFSET = 0.5f;

	public static IEnumerator RequestReview(Action failedCallback, Action showedCallback)
	{
		yield return null;
	}
}
