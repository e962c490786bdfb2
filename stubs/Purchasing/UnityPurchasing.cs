// Stands in for Unity IAP (namespace UnityEngine.Purchasing): UnityPurchasing, ConfigurationBuilder,
// StandardPurchasingModule, IDs, the store names, IStoreListener, IStoreController, IExtensionProvider,
// IAppleExtensions, Product, ProductCollection, ProductDefinition, ProductMetadata, PurchaseEventArgs and the
// result/reason enums. A plain stand-in, not a rebuild of a store:
// - UnityPurchasing.Initialize hands the listener a controller holding the products that the builder was given
//   (no products: OnInitializeFailed(NoProductsAvailable)). The store knows no prices: a product's metadata is
//   empty (price 0, empty price text and currency) except its title, which is the product id. Its store-specific
//   id is the one given for GooglePlay (the game's store), else the product id.
// - The store answers unpaid: InitiatePurchase ends in OnPurchaseFailed(product, PaymentDeclined)
//   (ProductUnavailable for a product the store does not sell).
// - Apple's RestoreTransactions answers false: there is no store to restore from.
//
// Test-only purchase API:
//     StandInStore.ApproveNextPurchase(string productId, string receipt)
// makes the next InitiatePurchase of the product with that id (ProductDefinition.id) succeed, once: the product
// gets the receipt and a transaction id, and the listener's ProcessPurchase is called with it. Nothing else (no
// setting, no environment variable) makes a purchase succeed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum InitializationFailureReason
	{
		NoProductsAvailable
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		UserCancelled,
		PaymentDeclined
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	/// <summary>
	/// A product's ids in each store: store name to store-specific id.
	/// </summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private readonly Dictionary<string, string> _byStore = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
				_byStore[store] = id;
		}

		internal string ForStore(string store)
		{
			string id;
			return _byStore.TryGetValue(store, out id) ? id : null;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return _byStore.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class StandardPurchasingModule
	{
		private static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

		private StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			return s_instance;
		}
	}

	public class ConfigurationBuilder
	{
		private readonly List<ProductDefinition> _products = new List<ProductDefinition>();

		private ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeSpecificId = (storeIDs != null ? storeIDs.ForStore(GooglePlay.Name) : null) ?? id;
			_products.RemoveAll(p => p.id == id);
			_products.Add(new ProductDefinition(id, storeSpecificId, type));
			return this;
		}

		internal List<ProductDefinition> Products
		{
			get { return _products; }
		}
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
	}

	public class ProductMetadata
	{
		public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
		{
			localizedPriceString = priceString;
			localizedTitle = title;
			localizedDescription = description;
			isoCurrencyCode = currencyCode;
			this.localizedPrice = localizedPrice;
		}

		public string localizedPriceString { get; private set; }
		public string localizedTitle { get; private set; }
		public string localizedDescription { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
			availableToPurchase = true;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }

		/// <summary>
		/// The receipt of the last purchase; null until one succeeds.
		/// </summary>
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		private readonly Product[] _products;

		internal ProductCollection(Product[] products)
		{
			_products = products;
		}

		public Product[] all
		{
			get { return _products; }
		}

		public Product WithID(string id)
		{
			return _products.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}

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

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	/// <summary>
	/// Test-only: lets a test's own call make one purchase succeed (see the top of this file).
	/// </summary>
	public static class StandInStore
	{
		private static readonly Dictionary<string, Queue<string>> s_approved = new Dictionary<string, Queue<string>>();
		private static int s_transactions;

		/// <summary>
		/// The next InitiatePurchase of this product id succeeds (once), with this receipt.
		/// </summary>
		public static void ApproveNextPurchase(string productId, string receipt)
		{
			Queue<string> receipts;
			if (!s_approved.TryGetValue(productId, out receipts))
				s_approved[productId] = receipts = new Queue<string>();
			receipts.Enqueue(receipt);
		}

		internal static bool TakeApproval(string productId, out string receipt)
		{
			Queue<string> receipts;
			if (s_approved.TryGetValue(productId, out receipts) && receipts.Count > 0)
			{
				receipt = receipts.Dequeue();
				return true;
			}
			receipt = null;
			return false;
		}

		internal static string NextTransactionID()
		{
			s_transactions++;
			return "standin-transaction-" + s_transactions;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.Products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}

			Product[] products = builder.Products
				.Select(d => new Product(d, new ProductMetadata(string.Empty, d.id, string.Empty, string.Empty, 0m)))
				.ToArray();
			var store = new Store(listener, new ProductCollection(products));
			listener.OnInitialized(store, store);
		}

		private class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private readonly IStoreListener _listener;

			public Store(IStoreListener listener, ProductCollection products)
			{
				_listener = listener;
				this.products = products;
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(Product product)
			{
				if (product == null || !products.all.Contains(product) || !product.availableToPurchase)
				{
					_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
					return;
				}

				string receipt;
				if (!StandInStore.TakeApproval(product.definition.id, out receipt))
				{
					_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}

				product.receipt = receipt;
				product.transactionID = StandInStore.NextTransactionID();
				_listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return this is T extension ? extension : default(T);
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				if (callback != null)
					callback(false);
			}
		}
	}
}
