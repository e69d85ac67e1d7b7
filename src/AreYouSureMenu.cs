using System;
using Core.Localisation;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirmation dialog: shows the localised question and reports the player's choice; the caller
/// removes it.
/// </summary>
public class AreYouSureMenu : MonoBehaviour
{
	[SerializeField]
	private Text m_text;

	private Action m_confirmCallback;
	private Action m_cancelCallback;

	public void Initialise(string textKey, Action confirmCallback, Action cancelCallback)
	{
		m_text.text = TextManager.Get(textKey);
		m_confirmCallback = confirmCallback;
		m_cancelCallback = cancelCallback;
	}

	public void OnConfirmPressed()
	{
		m_confirmCallback();
	}

	public void OnCancelPressed()
	{
		m_cancelCallback();
	}
}
