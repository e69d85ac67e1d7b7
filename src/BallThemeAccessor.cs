using UnityEngine;

/// <summary>
/// A ball theme: the ball prefab used while the item is equipped.
/// </summary>
public class BallThemeAccessor : InventoryItemAccessor
{
	public GameObject ball;
}
