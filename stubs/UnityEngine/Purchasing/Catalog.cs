// Stand-in for Unity IAP's catalogue (UnityEngine.Purchasing.ProductCatalog, ProductCatalogItem, StoreID, IDs):
// only the members the game calls. The catalogue is <output>/Resources/IAPProductCatalog.json, in this plain form:
//   { "products": [ { "id": "no_ads", "type": "NonConsumable", "title": "...", "description": "...",
//                     "price": "$2.99", "storeIDs": [ { "store": "...", "id": "..." } ] } ] }
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public class StoreID
	{
		public string store;
		public string id;

		public StoreID(string store, string id)
		{
			this.store = store;
			this.id = id;
		}
	}

	/// <summary>Store-specific ids of one product: store name to id.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private readonly Dictionary<string, string> m_Dic = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
				m_Dic[store] = id;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_Dic.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_Dic.GetEnumerator(); }
	}

	public class ProductCatalogItem
	{
		public string id;
		public ProductType type;
		public List<StoreID> storeIDs = new List<StoreID>();

		// Shown to the player by the billing stand-in (not Unity members).
		internal string title = string.Empty;
		internal string description = string.Empty;
		internal string price = string.Empty;

		public ICollection<StoreID> allStoreIDs
		{
			get { return storeIDs; }
		}
	}

	public class ProductCatalog
	{
		public const string DefaultPath = "Resources/IAPProductCatalog.json";

		private readonly List<ProductCatalogItem> products = new List<ProductCatalogItem>();

		public ICollection<ProductCatalogItem> allProducts
		{
			get { return products; }
		}

		/// <summary>Reads the catalogue shipped in the output folder; a missing file gives an empty catalogue.</summary>
		public static ProductCatalog LoadDefaultCatalog()
		{
			string path = Path.Combine(AppContext.BaseDirectory, DefaultPath);
			if (!File.Exists(path))
			{
				Debug.LogWarning("ProductCatalog: no catalogue at " + path);
				return new ProductCatalog();
			}
			return Parse(File.ReadAllText(path));
		}

		internal static ProductCatalog Parse(string json)
		{
			ProductCatalog catalog = new ProductCatalog();
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				JsonElement list;
				if (!doc.RootElement.TryGetProperty("products", out list))
					return catalog;
				foreach (JsonElement p in list.EnumerateArray())
				{
					ProductCatalogItem item = new ProductCatalogItem();
					item.id = Str(p, "id");
					string type = Str(p, "type");
					item.type = string.IsNullOrEmpty(type) ? ProductType.Consumable : (ProductType)Enum.Parse(typeof(ProductType), type, true);
					item.title = Str(p, "title");
					item.description = Str(p, "description");
					item.price = Str(p, "price");
					JsonElement ids;
					if (p.TryGetProperty("storeIDs", out ids))
						foreach (JsonElement s in ids.EnumerateArray())
							item.storeIDs.Add(new StoreID(Str(s, "store"), Str(s, "id")));
					catalog.products.Add(item);
				}
			}
			return catalog;
		}

		private static string Str(JsonElement e, string name)
		{
			JsonElement v;
			if (e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String)
				return v.GetString();
			return string.Empty;
		}

		/// <summary>The catalogue entry of that id, or null.</summary>
		internal ProductCatalogItem Find(string id)
		{
			foreach (ProductCatalogItem item in products)
				if (item.id == id)
					return item;
			return null;
		}
	}
}
