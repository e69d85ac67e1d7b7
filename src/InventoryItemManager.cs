/*
 * Keeps the item catalogue and the player's item counts in memory, both loaded through
 * InventoryServer, which reports back via the delegate methods. Counts are keyed by item code. A
 * cached reply and a server reply are handled the same way. GiveItem raises a count at once and
 * records a pending mutation. Each inventory load rebuilds the counts from the reply and then adds
 * back any transactions still pending, so local gifts survive a refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Notifications;
using Core.Utils;
using Evrario;
using KangaServer;
using KangaObjects;

/// <summary>
/// The item catalogue and the player's inventory, from the game server (first from its cache).
/// Items given on the device count at once; the server hears of them through the mutation history.
/// </summary>
public class InventoryItemManager : MonoSingleton<InventoryItemManager>, InventoryServer.IDelegate
{
	[Serializable]
	public class PlayerInventory : ServerObjectDocument
	{
		public ItemQuantity[] items;

		protected override void AddMappings()
		{
			base.AddMappings();
			AddMapping("items", () => items);
		}
	}

	[Serializable]
	public class ItemQuantity : ServerObjectBase
	{
		public string item;
		public int quantity;

		protected override void AddMappings()
		{
			AddMapping("item", () => item);
			AddMapping("quantity", () => quantity);
		}
	}

	// Where the item cells look for the badge of a new item.
	public const string INVENTORY = "inventory";

	private InventoryServer m_inventoryServer;
	private List<InventoryItem> m_inventoryItems = new List<InventoryItem>();
	/// <summary>
	/// Maps item code to the count the player holds; a code that is not listed means zero.
	/// </summary>
	private Dictionary<string, int> m_quantities = new Dictionary<string, int>();

	protected override void Init()
	{
		m_inventoryServer = new InventoryServer(this);
		m_inventoryServer.GetInventoryItems();
		m_inventoryServer.GetInventory();
	}

	public List<InventoryItem> GetInventoryItems()
	{
		return m_inventoryItems;
	}

	public EvrarioObjects.InventoryItem GetInventoryItemWithClientID(string clientID)
	{
		// Returns null when no item has that client id.
		return m_inventoryItems.Find(item => item.clientID == clientID);
	}

	public int GetPlayerInventoryQuantityOfInventoryItem(EvrarioObjects.InventoryItem item)
	{
		int quantity;
		return m_quantities.TryGetValue(item.code, out quantity) ? quantity : 0;
	}

	public void GiveItem(EvrarioObjects.InventoryItem item)
	{
		// The local count rises at once. The mutation is queued for the server, and a local
		// notification keyed by client id under INVENTORY drives the item's new badge.
		m_quantities[item.code] = GetPlayerInventoryQuantityOfInventoryItem(item) + 1;
		MonoSingleton<MutationHistoryManager>.Instance.DoInventoryTransaction(item.code, 1);
		MonoSingleton<NotificationRefresher>.Instance.SendLocalNotification(item.clientID, INVENTORY);
	}

	#region InventoryServer.IDelegate
	public void InventorySuccess(ResponseObjectHandler responseObjectHandler)
	{
		SetInventory(responseObjectHandler);
	}

	public void InventoryCacheSuccess(ResponseObjectHandler responseObjectHandler)
	{
		SetInventory(responseObjectHandler);
	}

	private void SetInventory(ResponseObjectHandler responseObjectHandler)
	{
		// A reply with no hits leaves the current counts as they are.
		if (responseObjectHandler.GetNumHits() == 0)
		{
			return;
		}
		m_quantities.Clear();
		foreach (ItemQuantity itemQuantity in responseObjectHandler.GetHitFromIndex<PlayerInventory>(0).items ?? new ItemQuantity[0])
		{
			m_quantities[itemQuantity.item] = itemQuantity.quantity;
		}
		// Pending transactions are added back on top of the server's counts. For example, a server
		// count of 2 plus one pending +1 gives 3, so a gift the server has not yet seen is not
		// lost when the inventory reloads.
		foreach (Hashtable mutation in MonoSingleton<MutationHistoryManager>.Instance.GetPendingInventoryTransactions())
		{
			string item = (string)mutation["item"];
			int quantity;
			m_quantities.TryGetValue(item, out quantity);
			// Convert.ToInt32 accepts any numeric type the mutation's quantity holds.
			m_quantities[item] = quantity + Convert.ToInt32(mutation["quantity"]);
		}
	}

	public void FailedInventory()
	{
	}

	public void SetInventoryItems(List<InventoryItem> inventoryitems, List<InventoryGroup> inventoryGroups,
		List<InventoryCategory> inventoryCategories, List<ItemRarity> itemRarities)
	{
		// Only the item list is kept; groups, categories and rarities are ignored here.
		m_inventoryItems = inventoryitems;
	}

	public void FailedInventoryItems()
	{
	}
	#endregion
}
