// Stand-in for Unity IAP(UnityEngine.Purchasing): the configuration builder, the store module, the store
// listener and controller, and the store extensions. Initialize hands the listener a controller listing the
// products that were added; a purchase is never paid here, so every InitiatePurchase is answered through
// OnPurchaseFailed. Only StoreTest.Approve(a test's own call) delivers a purchase to ProcessPurchase.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public interface IPurchasingModule
	{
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
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, id, type));
			return this;
		}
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

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public static class UnityPurchasing
	{
		internal static IStoreListener listener;
		internal static StoreController controller;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			List<Product> products = new List<Product>();
			foreach (ProductDefinition d in builder.products)
				products.Add(new Product(d, true));
			UnityPurchasing.listener = listener;
			controller = new StoreController(listener, new ProductCollection(products));
			listener.OnInitialized(controller, new Extensions());
		}

		internal static void ResetStub()
		{
			listener = null;
			controller = null;
		}
	}

	class StoreController : IStoreController
	{
		readonly IStoreListener listener;

		internal StoreController(IStoreListener listener, ProductCollection products)
		{
			this.listener = listener;
			this.products = products;
		}

		public ProductCollection products { get; private set; }

		// No payment is ever taken here: the purchase is answered unpaid.
		public void InitiatePurchase(Product product)
		{
			listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}
	}

	class Extensions : IExtensionProvider, IAppleExtensions
	{
		public T GetExtension<T>() where T : IStoreExtension
		{
			return this is T ? (T)(object)this : default(T);
		}

		// Nothing was ever paid here, so there is nothing to restore: the restore ends at once.
		public void RestoreTransactions(Action<bool> callback)
		{
			callback(true);
		}
	}
}
