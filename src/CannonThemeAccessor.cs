using UnityEngine;

/// <summary>
/// A cannon theme: the cannon prefab used while the item is equipped.
/// </summary>
public class CannonThemeAccessor : InventoryItemAccessor
{
	public GameObject cannon;
}
