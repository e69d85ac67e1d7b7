/*
 * Declares the game-side document types. The first three inherit every field and mapping from the
 * framework classes, and the rest carry only ServerObjectDocument's mappings.
 */
using System;
using Evrario;

namespace KangaObjects
{
	[Serializable]
	public class Player : EvrarioObjects.Player
	{
	}

	[Serializable]
	public class GameSettings : EvrarioObjects.GameSettings
	{
	}

	[Serializable]
	public class InventoryItem : EvrarioObjects.InventoryItem
	{
	}

	[Serializable]
	public class Currency : ServerObjectDocument
	{
	}

	[Serializable]
	public class InventoryGroup : ServerObjectDocument
	{
	}

	[Serializable]
	public class InventoryCategory : ServerObjectDocument
	{
	}

	[Serializable]
	public class ItemRarity : ServerObjectDocument
	{
	}
}
