// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid unless a test sets it to pay.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum InitializationFailureReason { NoProductsAvailable }
	public enum PurchaseFailureReason { PaymentDeclined, ProductUnavailable }

	/// <summary>The store module.</summary>
	public class StandardPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		/// <summary>Whether the store takes payments. Only tests set it; the game and the start program never do.</summary>
		public static bool Pay;

		public static StandardPurchasingModule Instance() => instance;
	}

	/// <summary>The products to ask the store for.</summary>
	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition { id = id, type = type });
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public ProductType type { get; internal set; }
	}

	/// <summary>A product as the store knows it; receipt is set once it is bought.</summary>
	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public bool hasReceipt => receipt != null;
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		internal Product[] all;

		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	/// <summary>The game's side of the store.</summary>
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	/// <summary>Store-specific extensions; the stand-in has none.</summary>
	public interface IExtensionProvider
	{
	}

	/// <summary>Connects a listener to the store. The store's account remembers owned non-consumables: at each
	/// initialization they carry their receipt again (that is how they are restored).</summary>
	public static class UnityPurchasing
	{
		static readonly Dictionary<string, string> owned = new Dictionary<string, string>();
		static int transactions;

		internal static void Reset()
		{
			owned.Clear();
			StandardPurchasingModule.Pay = false;
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			var products = builder.products.Select(d => new Product { definition = d, receipt = owned.GetValueOrDefault(d.id) });
			var controller = new Controller(listener, products.ToArray());
			listener.OnInitialized(controller, controller);
		}

		class Controller : IStoreController, IExtensionProvider
		{
			readonly IStoreListener listener;

			public Controller(IStoreListener listener, Product[] products)
			{
				this.listener = listener;
				this.products = new ProductCollection { all = products };
			}

			public ProductCollection products { get; }

			/// <summary>Unpaid, every purchase fails with PaymentDeclined; paid, the listener gets a receipt.</summary>
			public void InitiatePurchase(string productId)
			{
				var p = products.WithID(productId);
				var reason = p == null ? PurchaseFailureReason.ProductUnavailable
					: StandardPurchasingModule.Pay ? (PurchaseFailureReason?)null : PurchaseFailureReason.PaymentDeclined;
				Console.WriteLine("[store] purchase " + productId + ": " + (reason?.ToString() ?? "paid"));
				if (reason != null)
					listener.OnPurchaseFailed(p ?? new Product { definition = new ProductDefinition { id = productId } }, reason.Value);
				else
				{
					p.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"T" + ++transactions + "\",\"Payload\":\"" + productId + "\"}";
					if (p.definition.type == ProductType.NonConsumable)
						owned[productId] = p.receipt;
					listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
				}
			}
		}
	}
}
