/*
 * Builds one horizontal row of inventory cells under a title. Config sorts the items so unlocked
 * ones come first. It then instantiates a cell for each item that has theme information, sizes the
 * grid to fit, and scrolls back to the left edge. Refresh forwards to every cell made so far and
 * needs Config to have run first.
 */
using System.Collections.Generic;
using Core.Localisation;
using Core.Utils;
using Core.XP;
using UnityEngine;
using UnityEngine.UI;
using Evrario;
using EvrarioObjects;

public class Category : BaseBehaviour
{
	#region Privates

	[SerializeField] private GameObject m_itemCellGO;
	[SerializeField] private GridLayoutGroup m_grid;
	[SerializeField] private Text m_title;
	[SerializeField] private ScrollRect m_scrollview;

	private List<InventoryItemCell> m_cells;
	private List<InventoryItem> m_items;

	private ScrollRect m_parentScroll;

	#endregion

	public void Config(List<InventoryItem> items, string title, ScrollRect scroll)
	{
		m_items = items;
		// Sorts the caller's list in place.
		m_items.Sort(SortItems);
		m_parentScroll = scroll;

		m_title.text = title;

		// The list is kept across Config calls, and new cells are appended to it.
		if (m_cells == null)
		{
			m_cells = new List<InventoryItemCell>();
		}

		float x = 0f;

		for (int i = 0; i < items.Count; i++)
		{
			var item = InventoryItemThemeManager.Instance.GetItemInformation(items[i]);


			// Items with no theme information get no cell and add no width.
			if (item)
			{
				var gameSettings = GameSettingsManager.Instance.GetGameSettings();
				var xpSettings = gameSettings.xpSystemSettings;
				bool xpIsAdvertising = xpSettings.watchVideoToEquip;

				var cell = Instantiate(m_itemCellGO, m_grid.transform);
				var icell = cell.GetComponent<InventoryItemCell>();
				icell.Config(items[i], m_parentScroll, m_scrollview, xpIsAdvertising);

				// Each cell adds its width plus one gap, and the trailing gap is removed
				// afterwards. For example, 4 cells of 100 with spacing 10 give 440 - 10 = 430.
				x += m_grid.cellSize.x + m_grid.spacing.x;

				m_cells.Add(icell);
			}
		}

		x -= m_grid.spacing.x;
		ResizeRectTransform(x, m_grid.cellSize.y);
		ResetScrollView();
	}

	private void ResizeRectTransform(float x, float y)
	{
		var rt = m_grid.GetComponent<RectTransform>();
		rt.sizeDelta = new Vector2(x, y);
	}

	public void Refresh()
	{
		for (var i = 0; i < m_cells.Count; i++)
		{
			m_cells[i].Refresh();
		}
	}

	private void ResetScrollView()
	{
		m_scrollview.horizontalNormalizedPosition = 0f;
	}

	//Comparerer
	private static int SortItems(InventoryItem p1, InventoryItem p2)
	{
		//DESC order
		return XPManager.Instance.HasUnlockedThisItem(p2).CompareTo(XPManager.Instance.HasUnlockedThisItem(p1));
	}
}
