/*
 * Connects the game to Unity IAP: it registers the no-ads product, keeps the store controller and
 * extensions once the store initialises, and turns store products into KangaObjects.Product
 * values. A purchase keeps one pending callback that ProcessPurchase or OnPurchaseFailed answers.
 * A restore sets its own callback, and while that callback is set every processed purchase counts
 * as restored. Nothing can be bought until RegisterProducts has run and OnInitialized has arrived.
 */
using System;
using Core.Analytics;
using Core.Utils;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Kanga.Market
{
	/// <summary>
	/// The game's products in the platform store (Unity IAP). A product is owned only while the
	/// store holds its receipt; purchases and restores answer through their callbacks.
	/// </summary>
	public class ProductManager : MonoSingleton<ProductManager>, IStoreListener
	{
		// Evrario.Market.ProductManager casts this to its own enum: keep the order.
		public enum PurchaseResult { SUCCESS, FAILED, CANCELLED }

		/// <summary>
		/// Set by RegisterProducts; the store and extension fields below stay null until
		/// OnInitialized.
		/// </summary>
		Products m_products;
		IStoreController m_store;
		IExtensionProvider m_extensions;
		/// <summary>
		/// Holds one pending purchase callback; a second BuyProduct before the first finishes
		/// replaces it.
		/// </summary>
		Action<KangaObjects.Product, PurchaseResult> m_purchaseCallback;
		Action<KangaObjects.Product, PurchaseResult> m_restoreCallback;
		bool m_restoredAny;

		/// <summary>
		/// Only the no-ads code is registered, as non-consumable, so the store sells nothing else.
		/// </summary>
		public void RegisterProducts(Products products)
		{
			m_products = products;
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			builder.AddProduct(products.GetNoAdsProduct(), ProductType.NonConsumable);
			UnityPurchasing.Initialize(this, builder);
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			m_store = controller;
			m_extensions = extensions;
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.Log("Store initialisation failed: " + error);
		}

		UnityEngine.Purchasing.Product GetStoreProduct(string productCode)
		{
			// Null before the store has initialised, for a null code, or for a code the store does
			// not know.
			return (m_store == null || productCode == null) ? null : m_store.products.WithID(productCode);
		}

		/// <summary>
		/// Null for a code the store does not sell.
		/// </summary>
		public KangaObjects.Product GetProductFromProductCode(string productCode)
		{
			UnityEngine.Purchasing.Product storeProduct = GetStoreProduct(productCode);
			if (storeProduct == null)
			{
				return null;
			}
			return new KangaObjects.Product { code = productCode, localizedPrice = storeProduct.metadata.localizedPriceString, owned = storeProduct.hasReceipt };
		}

		public KangaObjects.Product GetNoAdsProduct()
		{
			return m_products == null ? null : GetProductFromProductCode(m_products.GetNoAdsProduct());
		}

		public bool HasPurchasedNoAds()
		{
			if (m_products == null)
			{
				return false;
			}
			KangaObjects.Product noAds = GetNoAdsProduct();
			// Either the Products record or a store receipt counts as bought.
			return m_products.HasPurchasedNoAds() || (noAds != null && noAds.owned);
		}

		public void BuyNoAds(Action<KangaObjects.Product, PurchaseResult> callback)
		{
			BuyProduct(m_products == null ? null : m_products.GetNoAdsProduct(), callback);
		}

		public void BuyProduct(string productCode, Action<KangaObjects.Product, PurchaseResult> callback)
		{
			UnityEngine.Purchasing.Product storeProduct = GetStoreProduct(productCode);
			if (storeProduct == null)
			{
				// Fails at once when the store is not ready or the code is unknown, leaving any
				// pending purchase callback alone.
				callback(null, PurchaseResult.FAILED);
				return;
			}
			m_purchaseCallback = callback;
			m_store.InitiatePurchase(storeProduct);
		}

		/// <summary>
		/// Each restored product answers SUCCESS; a restore that finds nothing answers FAILED once.
		/// </summary>
		public void RestorePurchases(Action<KangaObjects.Product, PurchaseResult> callback)
		{
			if (m_extensions == null)
			{
				callback(null, PurchaseResult.FAILED);
				return;
			}
			m_restoreCallback = callback;
			m_restoredAny = false;
			// Uses the Apple extension. The store replays each restored product through
			// ProcessPurchase while m_restoreCallback is set. On completion the callback is
			// cleared, and FAILED is sent only if nothing was replayed.
			m_extensions.GetExtension<IAppleExtensions>().RestoreTransactions(done =>
			{
				m_restoreCallback = null;
				if (!m_restoredAny)
				{
					callback(null, PurchaseResult.FAILED);
				}
			});
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			UnityEngine.Purchasing.Product storeProduct = e.purchasedProduct;
			KangaObjects.Product product = GetProductFromProductCode(storeProduct.definition.id);
			// During a restore a processed purchase goes only to the restore callback, not to the
			// purchase event, AppsFlyerSetup or the purchase callback.
			if (m_restoreCallback != null)
			{
				m_restoredAny = true;
				m_restoreCallback(product, PurchaseResult.SUCCESS);
			}
			else
			{
				Dispatcher.SendEvent(Events.PURHCASED_PRODUCT, Params.PRODUCT_ID, product.code);
				AppsFlyerSetup.Instance.ProductPurchased(storeProduct.metadata.localizedPrice, storeProduct.metadata.isoCurrencyCode, product.code);
				FinishPurchase(product, PurchaseResult.SUCCESS);
			}
			// Complete tells the store the purchase has been handled, so it is not delivered
			// again.
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(UnityEngine.Purchasing.Product storeProduct, PurchaseFailureReason reason)
		{
			// A user cancel maps to CANCELLED; every other failure reason maps to FAILED.
			FinishPurchase(GetProductFromProductCode(storeProduct.definition.id), reason == PurchaseFailureReason.UserCancelled ? PurchaseResult.CANCELLED : PurchaseResult.FAILED);
		}

		void FinishPurchase(KangaObjects.Product product, PurchaseResult result)
		{
			// The callback is cleared before it is invoked, so a callback that starts a new
			// purchase keeps its own, and a later event finds none.
			Action<KangaObjects.Product, PurchaseResult> callback = m_purchaseCallback;
			m_purchaseCallback = null;
			if (callback != null)
			{
				callback(product, result);
			}
		}
	}
}
