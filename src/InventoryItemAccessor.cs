/*
 * Holds one inventory item's display data; InventoryItemCellBase reads its localisation key, image
 * and isDefault flag.
 */
using EvrarioObjects;
using UnityEngine;

public abstract class InventoryItemAccessor : ScriptableObject
{
	#region Serialized Fields
	public string clientID;

	public string category;

	public string localisationKey;
	public string categoryLocalisationKey;

	public string description;

	public Sprite displayImage;

	public bool isDefault;
	#endregion
}
