// Stand-in for UnityEngine's Canvas, CanvasGroup and RectOffset: plain holders, nothing is rendered or laid out.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace
	}

	public sealed class Canvas : Behaviour
	{
		[SerializeField] private RenderMode m_RenderMode;
		[SerializeField] private Camera m_Camera;

		public RenderMode renderMode
		{
			get { return m_RenderMode; }
			set { m_RenderMode = value; }
		}

		public Camera worldCamera
		{
			get { return m_Camera; }
			set { m_Camera = value; }
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] private float m_Alpha = 1f;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = value; }
		}
	}

	/// <summary>
	/// Unity's RectOffset also has top and bottom; this stub has only left and right.
	/// </summary>
	[System.Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
	}
}
