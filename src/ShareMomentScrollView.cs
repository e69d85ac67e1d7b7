/*
 * Forwards the end of a drag to the callback given to Init, which must run first because the
 * callback is invoked without a null check.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShareMomentScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler {

	private Action m_endDragCallback;

	public void Init(Action endDragCallback)
	{
		m_endDragCallback = endDragCallback;
	}

	public void OnEndDrag(PointerEventData data)
	{
		m_endDragCallback();
	}

	public void OnBeginDrag (PointerEventData eventData)
	{
	}
}
