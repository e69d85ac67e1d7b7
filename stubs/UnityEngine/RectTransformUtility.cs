// Stand-in for UnityEngine.RectTransformUtility: screen points against RectTransforms.
namespace UnityEngine
{
	// A null camera means a screen-space overlay canvas, whose world units are screen pixels.
	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
			return rect.rect.Contains(rect.InverseTransformPoint(world));
		}
	}
}
