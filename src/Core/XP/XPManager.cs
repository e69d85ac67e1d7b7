/*
 * Keeps the player's XP in save data and derives the level from it each time, so nothing but the
 * XP total is stored. Giving XP compares the level before and after and hands out each item whose
 * unlock level was passed, reading items from the inventory manager and the XP per level from the
 * game settings.
 */
using System.Collections.Generic;
using Core.Utils;
using EvrarioObjects;

namespace Core.XP
{
	/// <summary>
	/// The player's XP and the level it makes (a level every xpPerLevel XP, from level 0). Reaching a
	/// level gives the player the items that unlock at it.
	/// </summary>
	public class XPManager : MonoSingleton<XPManager>
	{
		private const string XP_KEY = "XP";

		public int GetXP()
		{
			return SaveDataManager.GetInt(XP_KEY, 0);
		}

		public int GetXPPerLevel()
		{
			return MonoSingleton<Evrario.GameSettingsManager>.Instance.GetGameSettings().xpSystemSettings.xpPerLevel;
		}

		public int GetLevel()
		{
			// Integer division rounds down: with 100 XP per level, 250 XP is level 2, and 99 XP is
			// still level 0.
			return GetXP() / GetXPPerLevel();
		}

		public void GiveXP(int xp)
		{
			int previousLevel = GetLevel();
			SaveDataManager.SetInt(XP_KEY, GetXP() + xp);

			// Every level passed in one gift is rewarded: with 100 XP per level, 250 plus 180
			// makes 430, so items of levels 3 and 4 are given. A gift that does not raise the
			// level runs no loop.
			for (int level = previousLevel + 1; level <= GetLevel(); level++)
			{
				foreach (InventoryItem item in GetItemsUnlockedAtLevel(level))
				{
					MonoSingleton<InventoryItemManager>.Instance.GiveItem(item);
				}
			}
		}

		public List<InventoryItem> GetItemsUnlockedAtLevel(int level)
		{
			// Giveaway items are never unlocked by level, so they are left out here.
			return new List<InventoryItem>(MonoSingleton<InventoryItemManager>.Instance.GetInventoryItems().FindAll(item => !item.giveaway && item.unlockLevel == level));
		}

		public bool HasUnlockedThisItem(InventoryItem item)
		{
			// Only the level is compared; this holds even for items not yet given.
			return item.unlockLevel <= GetLevel();
		}

		public List<InventoryItem> GetAllNonGiveAwayItems(string[] categories)
		{
			List<string> categoryList = new List<string>(categories);
			return new List<InventoryItem>(MonoSingleton<InventoryItemManager>.Instance.GetInventoryItems().FindAll(item => !item.giveaway && categoryList.Contains(item.category)));
		}
	}
}
