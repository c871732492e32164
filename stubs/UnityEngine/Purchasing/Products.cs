// Stand-in for Unity IAP's product types (UnityEngine.Purchasing.Product, ProductDefinition, ProductMetadata,
// ProductCollection, ProductType, PurchaseEventArgs and the result/failure enums): only the members the game calls.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }
		public string localizedTitle { get; private set; }
		public string localizedDescription { get; private set; }

		public ProductMetadata(string priceString, string title, string description)
		{
			localizedPriceString = priceString ?? string.Empty;
			localizedTitle = title ?? string.Empty;
			localizedDescription = description ?? string.Empty;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		/// <summary>Null until a purchase went through (only a test can make one go through).</summary>
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }

		public bool hasReceipt
		{
			get { return !string.IsNullOrEmpty(receipt); }
		}

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		private readonly List<Product> m_Products;

		internal ProductCollection(List<Product> products)
		{
			m_Products = products;
		}

		public Product[] all
		{
			get { return m_Products.ToArray(); }
		}

		/// <summary>The product of that id (or store-specific id), or null.</summary>
		public Product WithID(string id)
		{
			foreach (Product p in m_Products)
				if (p.definition.id == id)
					return p;
			foreach (Product p in m_Products)
				if (p.definition.storeSpecificId == id)
					return p;
			return null;
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}
}
