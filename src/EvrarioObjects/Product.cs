namespace EvrarioObjects
{
	/// <summary>
	/// A store product as the menus see it: its code (the store's product id), its price in the
	/// player's currency, and whether the player owns it.
	/// </summary>
	public class Product
	{
		public string code;
		public string localizedPrice;
		public bool owned;
	}
}
