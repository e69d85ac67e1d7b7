// Stand-in for UnityEngine's Canvas, CanvasGroup and RectOffset: plain holders, nothing is rendered or laid out.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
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

	[System.Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
	}
}
