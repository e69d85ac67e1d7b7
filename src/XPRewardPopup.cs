using Core.Localisation;
using Core.Utils;
using EvrarioObjects;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an item that an XP level unlocked and offers to equip it at once; while it is open the
/// game keeps the cannon locked.
/// </summary>
public class XPRewardPopup : PopupBase
{
	public const string PREFAB_NAME = "Prefabs/PopUps/XPRewardPopup";

	[SerializeField] private Text m_title;
	[SerializeField] private Image m_image;

	private InventoryItem m_item;

	public void Initialise(InventoryItem item)
	{
		m_item = item;
		InventoryItemAccessor info = InventoryItemThemeManager.Instance.GetItemInformation(item);
		m_title.text = TextManager.Get(info.localisationKey);
		m_image.sprite = info.displayImage;
		UIEvents.SendXPRewardOpened();
	}

	public void OnEquipPressed()
	{
		InventoryItemThemeManager.Instance.EquipItem(m_item);
		UIEvents.SendXPRewardEquip(InventoryItemThemeManager.Instance.GetItemInformation(m_item).category);
		OnClosePressed();
	}

	public void OnClosePressed()
	{
		UIEvents.SendXPRewardClosed();
		m_callback(ButtonID.CTA_BUTTON);
		Close();
	}
}
