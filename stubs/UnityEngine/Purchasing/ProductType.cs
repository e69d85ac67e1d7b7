// Stand-in for UnityEngine.Purchasing.ProductType (Unity IAP): the product kinds; the billing stand-in is the ads area's.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable
	}
}
