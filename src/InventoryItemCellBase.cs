/*
 * Shows one inventory item and its lock state. Config looks up the item's display asset, then
 * SetState chooses locked, unlocked or equipped from the held quantity, the theme manager's
 * equipped check and the asset's isDefault flag. Each Set method then toggles the overlays, the
 * title and the equip button to match. Pressing an unlocked cell equips the item, going through a
 * rewarded ad first when the cell was configured for one.
 */
using Core.Ads;
using Core.Localisation;
using Core.Notifications;
using Core.Utils;
using Evrario;
using Evrario.Market;
 using Evrario.Screens;
using EvrarioObjects;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemCellBase : BaseBehaviour
{
	/// <summary>
	/// REWARD is set only by SetRewardScreen, and OnCellPressed does nothing in that state.
	/// </summary>
	public enum CellState { LOCKED, UNLOCKED, EQUIPPED, REWARD, NUM }
	private const string INVENTORY = "inventory";

	#region Constants
	private const string CUSTOMISE_SCREEN_EQUIP_REWARD_AD = "customise_screen_equip_reward_ad";

	#endregion

	[SerializeField] private GameObject m_unlockedOverlay;
	[SerializeField] private GameObject m_equippedOverlay;

	[SerializeField] protected GameObject m_titleLockedImage;
	[SerializeField] private GameObject m_equipButtonVideoIcon;

	[SerializeField] protected GameObject m_equipButton;
	[SerializeField] protected Text m_title;
	[SerializeField] protected Image m_image;

	private CellState m_state;
	private InventoryItem m_item;
	private InventoryItemAccessor m_itemInfo;

	private bool m_watchVideoToEquip;

	/// <summary>
	/// SetNotificationWidget reads the item's clientID whenever a NotificationWidget child exists,
	/// so a null item with such a child throws there. The title and image change only when the
	/// theme manager returns an asset.
	/// </summary>
	public virtual void Config(InventoryItem item, bool watchVideoToEquip = false)
	{
		m_item = item;
		m_watchVideoToEquip = watchVideoToEquip;

		if (item != null)
		{
			m_itemInfo = MonoSingleton<InventoryItemThemeManager>.Instance.GetItemInformation(item);
			
			if (m_itemInfo != null)
			{
				m_title.text = TextManager.Get(m_itemInfo.localisationKey);
				m_image.sprite = m_itemInfo.displayImage;
			}
		}

		SetState();
		SetNotificationWidget();
	}

	protected override void Start()
	{
		base.Start();
	}

	private void SetNotificationWidget()
	{
		NotificationWidget notificationWidget = GetComponentInChildren<NotificationWidget>();
		if (notificationWidget != null)
		{
			notificationWidget.Configure(
				new Notification[] {new Notification(m_item.clientID, INVENTORY)}, false);
		}
	}

	/// <summary>
	/// The player must hold at least one, so a quantity of 0 leaves the item locked.
	/// </summary>
	private bool IsItemUnlocked(InventoryItem item)
	{
		int playerItemQuantity = MonoSingleton<InventoryItemManager>.Instance.GetPlayerInventoryQuantityOfInventoryItem(item);

		return playerItemQuantity >= 1;
	}

	public void OnCellPressed()
	{
		switch (m_state)
		{
			case CellState.LOCKED:
				break;
			case CellState.UNLOCKED:
				CheckRewardVideoToEquip();
				break;
			case CellState.EQUIPPED:
				break;
		}
	}

	protected virtual void SetLocked()
	{
		SetState(CellState.LOCKED);

		m_unlockedOverlay.SetActive(true);
		m_equippedOverlay.SetActive(false);

		m_titleLockedImage.SetActive(true);
		m_title.gameObject.SetActive(false);

		if(m_equipButton != null)
			m_equipButton.SetActive(false);

		// Keeps the RGB values and sets alpha to 0.3 to dim a locked image; the unlocked and
		// equipped states restore 1.0.
		m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, 0.3f);
	}

	protected virtual void SetUnlocked()
	{
		SetState(CellState.UNLOCKED);

		m_unlockedOverlay.SetActive(false);
		m_equippedOverlay.SetActive(false);

		m_titleLockedImage.SetActive(false);
		m_title.gameObject.SetActive(true);

		if(m_equipButton != null)
			m_equipButton.SetActive(true);

		m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, 1.0f);

		bool hasPurchasedNoAds = false;

		hasPurchasedNoAds = MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds();

		// The video icon appears only when equipping needs an ad: the cell was configured for one
		// and no-ads has not been bought.
		if (m_watchVideoToEquip && !hasPurchasedNoAds)
		{
			if (m_equipButtonVideoIcon != null)
				m_equipButtonVideoIcon.SetActive(true);
		}
		else if (m_equipButtonVideoIcon != null)
		{
			m_equipButtonVideoIcon.SetActive(false);
		}
	}

	protected virtual void SetEquipped()
	{
		SetState(CellState.EQUIPPED);

		m_unlockedOverlay.SetActive(false);
		m_equippedOverlay.SetActive(true);

		m_titleLockedImage.SetActive(false);
		m_title.gameObject.SetActive(true);

		if(m_equipButton != null)
			m_equipButton.SetActive(false);

		m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, 1.0f);
	}

	protected virtual void SetRewardScreen()
	{
		SetState(CellState.REWARD);

		m_unlockedOverlay.SetActive(false);
		m_equippedOverlay.SetActive(false);

		m_titleLockedImage.SetActive(false);
		m_title.gameObject.SetActive(true);

		if(m_equipButton != null)
			m_equipButton.SetActive(false);
	}

	public CellState GetState()
	{
		return m_state;
	}

	public void SetState(CellState state)
	{
		m_state = state;
	}

	/// <summary>
	/// The ad is shown only when the cell asks for one, no-ads is not owned, the device has a
	/// connection and AdsManager can show it; every other case equips at once.
	/// </summary>
	private void CheckRewardVideoToEquip()
	{
		bool hasPurchasedNoAds = MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds();
		bool connected = Application.internetReachability != NetworkReachability.NotReachable;

		if (m_watchVideoToEquip && !hasPurchasedNoAds && connected)
		{
			if (MonoSingleton<AdsManager>.Instance.CanShowUserRequestedAd(CUSTOMISE_SCREEN_EQUIP_REWARD_AD))
			{
				MonoSingleton<AdsManager>.Instance.ShowUserRequestedAd(OnVideoToEquipAdFinished, CUSTOMISE_SCREEN_EQUIP_REWARD_AD);
			}
			else
			{
				EquipItem();
			}
		}
		else
		{
			EquipItem();
		}
	}

	/// <summary>
	/// Only Skipped leaves the item unequipped; Finished and any other result equip it.
	/// </summary>
	private void OnVideoToEquipAdFinished(AdsManager.VideoResult result)
	{
		if (result == AdsManager.VideoResult.Skipped)
		{
		}
		else if (result == AdsManager.VideoResult.Finished)
		{
			EquipItem();
		}
		else
		{
			EquipItem();
		}
	}

	/// <summary>
	/// Only m_state changes here, not the overlays; Refresh runs SetState again to redraw the cell.
	/// </summary>
	private void EquipItem()
	{
		MonoSingleton<InventoryItemThemeManager>.Instance.EquipItem(m_item);
		SetState(CellState.EQUIPPED);
		UIEvents.SendItemEquipped();
	}

	public void Refresh()
	{
		SetState();
	}

	/// <summary>
	/// Without an asset the cell keeps its previous state. A default item counts as equipped when
	/// the manager marks it equipped or when IsDataForCategory is false, otherwise as unlocked, and
	/// it is never locked. A non-default item with a quantity of 0 is locked; otherwise it is
	/// equipped or unlocked.
	/// </summary>
	private void SetState()
	{
		if (m_itemInfo == null)
		{
			return; // happens in the editor - editor doesn't setup themes fully
		}

		if (!m_itemInfo.isDefault)
		{
			if (IsItemUnlocked(m_item))
			{
				if (MonoSingleton<InventoryItemThemeManager>.Instance.IsItemEquipped(m_item))
				{
					SetEquipped();
				}
				else
				{
					SetUnlocked();
				}
			}
			else
			{
				SetLocked();
			}
		}
		else
		{
			if (MonoSingleton<InventoryItemThemeManager>.Instance.IsItemEquipped(m_item))
			{
				SetEquipped();
			}
			else if (!MonoSingleton<InventoryItemThemeManager>.Instance.IsDataForCategory(m_item))
			{
				SetEquipped();
			}
			else
			{
				SetUnlocked();
			}
		}
	}
}
