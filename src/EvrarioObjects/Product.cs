namespace EvrarioObjects
{
	/// <summary>
	/// A store product as the menus see it: its code (the store's product id) and its price in the
	/// player's currency.
	/// </summary>
	public class Product
	{
		public string code;
		public string localizedPrice;
	}
}
