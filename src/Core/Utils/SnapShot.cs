/*
 * Reads the screen pixels under a RectTransform into a new RGB texture and hands it to the
 * callback right away, in the same call.
 */
using System;
using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// Copies what a rect shows on screen into a texture; call it after the frame has rendered.
	/// </summary>
	public static class SnapShot
	{
		public static void TakeCanvasSnapshot(RectTransform target, Action<Texture2D> onDone)
		{
			Rect rect = target.rect;
			Canvas canvas = target.GetComponentInParent<Canvas>();
			// An overlay canvas is drawn without a camera, and a null camera makes
			// WorldToScreenPoint treat world positions as screen pixels.
			Camera camera = canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
			Vector2 min = RectTransformUtility.WorldToScreenPoint(camera, target.TransformPoint(new Vector3(rect.xMin, rect.yMin, 0f)));
			Vector2 max = RectTransformUtility.WorldToScreenPoint(camera, target.TransformPoint(new Vector3(rect.xMax, rect.yMax, 0f)));

			int width = Mathf.RoundToInt(max.x - min.x);
			int height = Mathf.RoundToInt(max.y - min.y);
			Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
			// The screen rect starts at the rect's bottom-left corner, min, and is written to the
			// texture's origin.
			texture.ReadPixels(new Rect(min.x, min.y, width, height), 0, 0);
			texture.Apply();
			onDone(texture);
		}
	}
}
