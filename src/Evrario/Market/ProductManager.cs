using System;
using Core.Utils;
using EvrarioObjects;

namespace Evrario.Market
{
	/// <summary>
	/// The market as the older menus call it; it answers from Kanga.Market.ProductManager, so both
	/// see one store.
	/// </summary>
	public class ProductManager : MonoSingleton<ProductManager>
	{
		// Same order as Kanga.Market.ProductManager.PurchaseResult.
		public enum PurchaseResult { Success, Failed, Cancelled }

		public bool HasPurchasedNoAds()
		{
			return MonoSingleton<Kanga.Market.ProductManager>.Instance.HasPurchasedNoAds();
		}

		public void BuyNoAds(Action<Product, PurchaseResult> callback)
		{
			MonoSingleton<Kanga.Market.ProductManager>.Instance.BuyNoAds((product, result) => callback(product, (PurchaseResult)result));
		}
	}
}
