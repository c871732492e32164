// Stand-in for Unity IAP's billing (UnityEngine.Purchasing: UnityPurchasing, ConfigurationBuilder,
// StandardPurchasingModule, IStoreListener, IStoreController, IAppleExtensions; UnityEngine.Purchasing.Extension:
// IExtensionProvider, IPurchasingModule, IStoreExtension): only the members the game calls.
// There is no store and no payment: initialising reports the configured products (prices from the catalogue);
// every purchase answers OnPurchaseFailed(UserCancelled) on the next frame, except the one purchase that a test
// allowed with TestStore.ApproveNextPurchase(); restoring restores nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule
	{
	}

	public interface IStoreExtension
	{
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}
}

namespace UnityEngine.Purchasing
{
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

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		private static StandardPurchasingModule s_Instance;

		public FakeStoreUIMode useFakeStoreUIMode { get; set; }

		public static StandardPurchasingModule Instance()
		{
			if (s_Instance == null)
				s_Instance = new StandardPurchasingModule();
			return s_Instance;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		private ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			return AddProduct(id, type, null);
		}

		/// <summary>Adds (or replaces) a product; its store-specific id is the first one given, else the id.</summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeSpecificId = id;
			if (storeIDs != null)
				foreach (KeyValuePair<string, string> kv in storeIDs)
				{
					storeSpecificId = kv.Value;
					break;
				}
			products.RemoveAll(p => p.id == id);
			products.Add(new ProductDefinition(id, storeSpecificId, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// On the next frame: OnInitialized with the builder's products (price, title and description from the
		/// catalogue file), or OnInitializeFailed(NoProductsAvailable) when the builder has none.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			ProductCatalog catalog = ProductCatalog.LoadDefaultCatalog();
			List<Product> list = new List<Product>();
			foreach (ProductDefinition def in builder.products)
			{
				ProductCatalogItem item = catalog.Find(def.id);
				ProductMetadata meta = item != null
					? new ProductMetadata(item.price, item.title, item.description)
					: new ProductMetadata(string.Empty, def.id, string.Empty);
				list.Add(new Product(def, meta));
			}
			TestStore store = new TestStore(listener, new ProductCollection(list));
			TestStore.NextFrame(() =>
			{
				if (list.Count == 0)
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				else
					listener.OnInitialized(store, store);
			});
		}
	}

	/// <summary>
	/// TEST HOOK, NOT A UNITY API. The billing stand-in's controller and extensions. Purchases never pay;
	/// only a test's own call to ApproveNextPurchase() lets the next InitiatePurchase go through. There is no
	/// setting, environment variable, file or command that does the same.
	/// </summary>
	public sealed class TestStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		private static bool s_ApproveNext;
		private static int s_Transactions;

		private readonly IStoreListener m_Listener;
		private readonly ProductCollection m_Products;
		private Action<Product> m_Deferred;

		/// <summary>TEST HOOK, NOT A UNITY API: the next purchase (only that one) calls ProcessPurchase instead of failing.</summary>
		public static void ApproveNextPurchase()
		{
			s_ApproveNext = true;
		}

		internal TestStore(IStoreListener listener, ProductCollection products)
		{
			m_Listener = listener;
			m_Products = products;
		}

		public ProductCollection products
		{
			get { return m_Products; }
		}

		public void InitiatePurchase(Product product)
		{
			bool approved = s_ApproveNext;
			s_ApproveNext = false;
			NextFrame(() =>
			{
				if (product == null || !product.availableToPurchase)
				{
					m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				}
				else if (approved)
				{
					s_Transactions++;
					product.transactionID = "TestStore." + s_Transactions;
					product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + product.definition.id + "\"}";
					m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
				}
				else
				{
					m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
				}
			});
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			if (this is T)
				return (T)(object)this;
			return default(T);
		}

		/// <summary>Answers success on the next frame; nothing is restored (nothing was ever paid).</summary>
		public void RestoreTransactions(Action<bool> callback)
		{
			NextFrame(() =>
			{
				if (callback != null)
					callback(true);
			});
		}

		/// <summary>Kept; no purchase is ever deferred here.</summary>
		public void RegisterPurchaseDeferredListener(Action<Product> callback)
		{
			m_Deferred = callback;
		}

		/// <summary>Runs action in the Updated phase of the next frame (the frame after the current one when called
		/// during a frame).</summary>
		internal static void NextFrame(Action action)
		{
			int queuedAt = Time.frameCount;
			Action<float> run = null;
			run = dt =>
			{
				if (Time.frameCount <= queuedAt)
					return;
				EngineHook.Updated -= run;
				try
				{
					action();
				}
				catch (Exception x)
				{
					Debug.LogException(x);
				}
			};
			EngineHook.Updated += run;
		}
	}
}
