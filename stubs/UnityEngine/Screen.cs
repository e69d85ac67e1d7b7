// Stand-in for UnityEngine.Screen and UnityEngine.Camera: a portrait phone with a fixed orthographic view.
namespace UnityEngine
{
	public enum ScreenOrientation
	{
		Portrait = 1
	}

	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
		public static float dpi => 440f;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}

	public sealed class Camera : Behaviour
	{
		[SerializeField]
		private float m_orthographicSize = 9.6f;

		public float orthographicSize
		{
			get { return m_orthographicSize; }
			set { m_orthographicSize = value; }
		}

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (c.enabled && c.gameObject.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				return null;
			}
		}

		private float PixelsPerUnit => Screen.height / (2f * m_orthographicSize);

		/// <summary>
		/// This ignores the camera's rotation and always projects orthographically, while Unity
		/// projects through the camera's full transform and projection mode.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3((position.x - c.x) * PixelsPerUnit + Screen.width / 2f, (position.y - c.y) * PixelsPerUnit + Screen.height / 2f, position.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit + c.x, (position.y - Screen.height / 2f) / PixelsPerUnit + c.y, position.z + c.z);
		}
	}
}
