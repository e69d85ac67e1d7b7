// Stand-in for TextMesh Pro (TMP_Text, TextMeshPro, TMP_InputValidator): text holders that draw nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = string.Empty;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		public void SetText(string sourceText)
		{
			text = sourceText;
		}
	}

	public class TextMeshPro : TMP_Text
	{
	}

	public abstract class TMP_InputValidator : ScriptableObject
	{
		public abstract char Validate(ref string text, ref int pos, char ch);
	}
}
