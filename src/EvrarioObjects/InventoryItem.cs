using System;
using Evrario;

namespace EvrarioObjects
{
	[Serializable]
	public class InventoryItem : ServerObjectDocument
	{
		public string code;
		public string clientID;

		protected override void AddMappings()
		{
			base.AddMappings();
			AddMapping("code", () => code);
			AddMapping("client_id", () => clientID);
		}
	}
}
