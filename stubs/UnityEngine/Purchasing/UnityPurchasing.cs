// Stands in for Unity IAP (UnityEngine.Purchasing): a store where every purchase fails as cancelled and restore finds only what StoreHost marked owned.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum PurchaseProcessingResult { Complete, Pending }

	public enum PurchaseFailureReason { UserCancelled, Unknown }

	public enum InitializationFailureReason { PurchasingUnavailable }

	public interface IPurchasingModule { }

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal List<ProductDefinition> m_products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}

		public string id { get; private set; }
		public ProductType type { get; private set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
		public decimal localizedPrice { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			// Every product gets the same fixed price and currency here, while the real store
			// fills metadata from its own catalog.
			metadata = new ProductMetadata { localizedPriceString = "$0.01", localizedPrice = 0.01m, isoCurrencyCode = "USD" };
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool hasReceipt { get { return StoreHost.IsOwned(definition.id); } }
	}

	public class ProductCollection
	{
		internal Dictionary<string, Product> m_byId = new Dictionary<string, Product>();

		public Product WithID(string id)
		{
			Product product;
			m_byId.TryGetValue(id, out product);
			return product;
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}

		public Product purchasedProduct { get; private set; }
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store(listener);
			foreach (var definition in builder.m_products)
			{
				store.products.m_byId[definition.id] = new Product(definition);
			}
			// The listener is called back before Initialize returns in this stub, while Unity IAP
			// initializes asynchronously.
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			IStoreListener m_listener;

			public Store(IStoreListener listener)
			{
				m_listener = listener;
				products = new ProductCollection();
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(Product product)
			{
				Debug.Log("Store: purchase of " + product.definition.id + " cancelled");
				m_listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return (T)(object)this;
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				foreach (var product in products.m_byId.Values)
				{
					if (product.hasReceipt)
					{
						m_listener.ProcessPurchase(new PurchaseEventArgs(product));
					}
				}
				callback(true);
			}
		}
	}

	/// <summary>
	/// Stand-in only: the store account. Nothing is owned unless a test's own call says so.
	/// </summary>
	public static class StoreHost
	{
		static HashSet<string> s_owned = new HashSet<string>();

		public static void SetOwned(string productId, bool owned)
		{
			if (owned)
			{
				s_owned.Add(productId);
			}
			else
			{
				s_owned.Remove(productId);
			}
		}

		internal static bool IsOwned(string productId)
		{
			return s_owned.Contains(productId);
		}
	}
}
