// Stand-in for UnityEngine's renderers (Renderer, SpriteRenderer, LineRenderer): they hold their values and draw nothing.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
	}

	public sealed class LineRenderer : Renderer
	{
		[SerializeField] private Vector3[] m_Positions = new Vector3[0];

		public int positionCount
		{
			get { return m_Positions.Length; }
			set { Array.Resize(ref m_Positions, value); }
		}

		public void SetPositions(Vector3[] positions)
		{
			Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
		}
	}
}
