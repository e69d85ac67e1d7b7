/*
 * Makes an inventory cell pass each drag and scroll event on to two enclosing ScrollRects, so
 * those views still scroll when a press starts on the cell.
 */
using Evrario;
using EvrarioObjects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryItemCell : InventoryItemCellBase,
IBeginDragHandler,
IDragHandler,
IEndDragHandler,
IScrollHandler
{
	private ScrollRect m_parentScroll;
	private ScrollRect m_grandparentScroll;

    /// <summary>
    /// Must run before any drag or scroll event reaches the cell, because the forwarding methods
    /// use both references without a null check.
    /// </summary>
    public void Config(InventoryItem item, ScrollRect grandparent, ScrollRect parent, bool watchVideoToEquip = false)
	{
		m_parentScroll = parent;
		m_grandparentScroll = grandparent;
        base.Config(item, watchVideoToEquip);
	}

	#region EventInterfaceMethods
	public void OnBeginDrag(PointerEventData eventData)
	{
		m_parentScroll.OnBeginDrag(eventData);
		m_grandparentScroll.OnBeginDrag(eventData);
	}

	public void OnDrag(PointerEventData eventData)
	{
		m_parentScroll.OnDrag(eventData);
		m_grandparentScroll.OnDrag(eventData);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		m_parentScroll.OnEndDrag(eventData);
		m_grandparentScroll.OnEndDrag(eventData);
	}

	public void OnScroll(PointerEventData data)
	{
		m_parentScroll.OnScroll(data);
		m_grandparentScroll.OnScroll(data);
	}
	#endregion

}
