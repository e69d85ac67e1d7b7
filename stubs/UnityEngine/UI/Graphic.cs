// Stand-in for UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, RawImage, Text, VertexHelper): they hold their values and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		public void Clear()
		{
		}
	}

	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual void SetMaterialDirty()
		{
		}

		/// <summary>
		/// This is empty, so OnPopulateMesh is never reached, while Unity rebuilds the mesh through
		/// it.
		/// </summary>
		public virtual void SetVerticesDirty()
		{
		}

		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] private Texture m_Texture;

		public Texture texture
		{
			get { return m_Texture; }
			set { m_Texture = value; }
		}
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_Text = string.Empty;

		public virtual string text
		{
			get { return m_Text; }
			// Null is stored as it is, while Unity stores an empty string.
			set { m_Text = value; }
		}
	}
}
