/*
 * Declares the catalogue item document: its code, client id, category, unlock level and giveaway
 * flag, mapped from the server's snake-case keys after the base document's keys.
 */
using System;
using Evrario;

namespace EvrarioObjects
{
	[Serializable]
	public class InventoryItem : ServerObjectDocument
	{
		public string code;
		public string clientID;
		public string category;
		public int unlockLevel;
		public bool giveaway;

		protected override void AddMappings()
		{
			base.AddMappings();
			AddMapping("code", () => code);
			AddMapping("client_id", () => clientID);
			AddMapping("category", () => category);
			AddMapping("unlock_level", () => unlockLevel);
			AddMapping("giveaway", () => giveaway);
		}
	}
}
