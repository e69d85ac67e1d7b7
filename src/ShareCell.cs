/*
 * A single cell in the share list. Init stores the owning popup, index and link, and fills the
 * screenshot and score only where those views, and the texture, exist. A press reports just the
 * index to the popup. PartOfCellToBeRendered exposes the sub-rect meant for capture.
 */
using Core.Audio;
using Core.Utils;
using UnityEngine;
using UnityEngine.UI;

public class ShareCell : BaseBehaviour {

	private string m_shareLink;
	[SerializeField]
	private RawImage m_screenshotRawImage;
	[SerializeField]
	private Text m_scoreText;
	[SerializeField]
	private RectTransform m_cellToGrabAndSend;
	private PopupShareMoment m_popup;
	private int m_index;

	public void Init(PopupShareMoment popup, int index, Texture2D texture, int score, string shareLink)
	{
		m_popup = popup;

		if(m_screenshotRawImage != null && texture != null)
		{
			 m_screenshotRawImage.texture = texture;
		}

		if(m_scoreText != null)
		{
			m_scoreText.text = score.ToString();
		}

		m_shareLink = shareLink;

		m_index = index;
	}

	public void PressedShare()
	{
		// Needs Init first, since m_popup is otherwise null.
		m_popup.PressedCell(m_index);
	}

	public RectTransform PartOfCellToBeRendered()
	{
		return m_cellToGrabAndSend;
	}
}
