using System.Collections.Generic;
using Core.Utils;
using EvrarioObjects;
using UnityEngine;

/// <summary>
/// The themes (cannon, ball, background) behind inventory items, and which one is equipped in each
/// category; a category nobody equipped in uses its default theme. The themes are set on the
/// instance in the scene.
/// </summary>
public class InventoryItemThemeManager : MonoSingleton<InventoryItemThemeManager>
{
	private const string EQUIPPED_GROUP = "equipped_theme";

	[SerializeField]
	private List<InventoryItemAccessor> m_accessors = new List<InventoryItemAccessor>();

	public List<InventoryItemAccessor> GetAllAccessors()
	{
		return m_accessors;
	}

	public InventoryItemAccessor GetItemInformation(InventoryItem item)
	{
		return m_accessors.Find(accessor => accessor.clientID == item.clientID);
	}

	public InventoryItemAccessor GetCurrentlyEquippeditemFromCatagory(string category)
	{
		string clientID = SaveDataManager.GetString(EQUIPPED_GROUP, category, null);
		return m_accessors.Find(accessor => accessor.category == category && (clientID == null ? accessor.isDefault : accessor.clientID == clientID));
	}

	public void EquipItem(InventoryItem item)
	{
		SaveDataManager.SetString(EQUIPPED_GROUP, GetItemInformation(item).category, item.clientID);
	}

	/// <summary>
	/// Only an item equipped by the player counts; see IsDataForCategory for the defaults.
	/// </summary>
	public bool IsItemEquipped(InventoryItem item)
	{
		return SaveDataManager.GetString(EQUIPPED_GROUP, GetItemInformation(item).category, null) == item.clientID;
	}

	public bool IsDataForCategory(InventoryItem item)
	{
		return SaveDataManager.GetString(EQUIPPED_GROUP, GetItemInformation(item).category, null) != null;
	}
}
