/*
 * Wraps Unity IAP. Start loads the default product catalog, registers every product, starts
 * purchasing with this object as listener and attaches per-product handler components. Buy allows
 * one purchase at a time and shows a WaitingPanel while it runs. ProcessPurchase or
 * OnPurchaseFailed closes that panel, clears m_PurchaseInProgress and raises the progress and
 * result events. RestorePurchases goes through the Apple extensions obtained in OnInitialized.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UIManager;
using UnityEngine.Purchasing.Extension;
using UnityEngine.SceneManagement;

public class StoreManager : GenericSingletonClass<StoreManager>, IStoreListener
{
	private ConfigurationBuilder builder;
	public IStoreController m_Controller;
	public IAppleExtensions m_AppleExtensions;

	/// <summary>
	/// While true, Buy returns early; both purchase outcomes reset it.
	/// </summary>
	public bool m_PurchaseInProgress;

	public bool isInitialized = false;
	public bool isRestorePurchases = false;

	private ProductCatalog catalog;
	private string currentPanelID;

	public delegate void CompletePurchaseDelegate(string idPurchase);
	public event CompletePurchaseDelegate CompletePurchaseEvent;

	public delegate void FailPurchaseDelegate(string idPurchase, string error);
	public event FailPurchaseDelegate FailPurchaseEvent;

	public delegate void RestorePurchaseDelegate();
	public event RestorePurchaseDelegate RestorePurchaseEvent;

	public delegate void PurchaseInProgressDelegate(bool isProgress);
	public event PurchaseInProgressDelegate purchaseInProgressEvent;

	public delegate void PurchaseInitDelegate(bool isInit);
	public event PurchaseInitDelegate PurchaseInitEvent;

	public void Initialize()
	{
	}

	void AddHandler()
	{
		gameObject.AddComponent<NoAdsInAppHandler>();
		gameObject.AddComponent<OfferInAppHandler>();
		gameObject.AddComponent<SmallPackInAppHandler>();
		gameObject.AddComponent<MediumPackInAppHandler>();
		gameObject.AddComponent<LargePackInAppHandler>();
		gameObject.AddComponent<StartOfferInAppHandler>();
		gameObject.AddComponent<BootsOfferInAppHandler>();
		gameObject.AddComponent<ExpensiveBootsOfferInAppHandler>();
	}

	void Start()
	{
		catalog = ProductCatalog.LoadDefaultCatalog();

		StandardPurchasingModule module = StandardPurchasingModule.Instance();
		module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

		ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

		PopulateConfigurationBuilder(ref builder, catalog);

		// Initialisation finishes later in OnInitialized or OnInitializeFailed. Until then
		// m_Controller and m_AppleExtensions are null, so callers must wait for isInitialized
		// before Buy, purchasePrice or RestorePurchases.
		UnityPurchasing.Initialize(this, builder);
		AddHandler();
	}

	public string purchasePrice(string key)
	{ return m_Controller.products.WithID(key).metadata.localizedPriceString; }


	public static void PopulateConfigurationBuilder(ref ConfigurationBuilder builder, ProductCatalog catalog)
	{
		foreach (var item in catalog.allProducts)
		{
			IDs ids = null;
			// A product without store-specific IDs is added with null, so its catalog id serves
			// every store.
			if (item.allStoreIDs.Count > 0)
			{
				ids = new IDs();
				foreach (var storeID in item.allStoreIDs)
				{
					ids.Add(storeID.id, storeID.store);
				}
			}
			builder.AddProduct(item.id, item.type, ids);
		}
	}

	/// <summary>
	/// A call made while another purchase is pending is dropped. panelID is kept for the outcome
	/// analytics, and each accepted call overwrites it.
	/// </summary>
	public void Buy(string purchaseID, string panelID)
	{
		if (m_PurchaseInProgress)
		{
			return;
		}
		currentPanelID = panelID;

		Analytics.Purchase_Call(purchaseID, currentPanelID);

		PanelManager.Instance.OpenCooperativePanel(typeof(WaitingPanel), PanelPosition.Last);

		m_Controller.InitiatePurchase(m_Controller.products.WithID(purchaseID));

		m_PurchaseInProgress = true;

		purchaseInProgressEvent?.Invoke(m_PurchaseInProgress);
	}

	//
	// --- IStoreListener
	//
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		m_Controller = controller;

		// On Apple platforms we need to handle deferred purchases caused by Apple's Ask to Buy feature.
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
		// Deferred purchases are only logged; the WaitingPanel and the progress flag stay until a
		// final outcome arrives.
		m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

		isInitialized = true;
		
		if (PurchaseInitEvent != null)
		{
			PurchaseInitEvent(isInitialized);
		}
	}

	/// <summary>
	/// Returns Complete so the store finishes the transaction at once. The analytics use whatever
	/// panel id the last Buy stored, even for a purchase not started by Buy.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		AudioManager.Instance.PlayBuy();
		
		PanelManager.Instance.ClosePanel(typeof(WaitingPanel));

		Analytics.Purchase_Success(e.purchasedProduct.definition.id, currentPanelID);

		m_PurchaseInProgress = false;

		purchaseInProgressEvent?.Invoke(m_PurchaseInProgress);

		CompletePurchaseEvent?.Invoke(e.purchasedProduct.definition.id);

		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
	{ 
		AudioManager.Instance.PlayBuyFail();
		Debug.Log(r);
		PanelManager.Instance.ClosePanel(typeof(WaitingPanel));

		m_PurchaseInProgress = false;

		purchaseInProgressEvent?.Invoke(m_PurchaseInProgress);

		FailPurchaseEvent?.Invoke(item.definition.id, r.ToString());

		Analytics.Purchase_Fail(item.definition.id, currentPanelID, r.ToString());
	}

	/// <summary>
	/// Raises PurchaseInitEvent with false so waiting listeners also learn of the failure.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		isInitialized = false;

		if (PurchaseInitEvent != null)
		{
			PurchaseInitEvent(isInitialized);
		}

		Debug.Log("Billing failed to initialize!");
		switch (error)
		{
			case InitializationFailureReason.AppNotKnown:
				Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				Debug.Log("Billing disabled!");
				break;
			case InitializationFailureReason.NoProductsAvailable:
				Debug.Log("No products available for purchase!");
				break;
		}
	}

	public void RestorePurchases()
	{
		// Stays true until OnTransactionsRestored runs.
		isRestorePurchases = true;

		// Показуємо панель рестора
		PanelManager.Instance.OpenCooperativePanel(typeof(WaitingPanel), PanelPosition.Last);

		m_AppleExtensions.RestoreTransactions(OnTransactionsRestored);
	}

	/// <summary>
	/// The success flag is not read; the panel closes and the event and analytics fire either way.
	/// </summary>
	private void OnTransactionsRestored(bool success)
	{
		isRestorePurchases = false;

		PanelManager.Instance.ClosePanel(typeof(WaitingPanel));

		if (RestorePurchaseEvent != null)
		{
			RestorePurchaseEvent();
		}

		Analytics.Restore_Purchase();

		Debug.Log("Transactions restored.");
	}

	private void OnDeferred(Product item)
	{
		Debug.Log("Purchase deferred: " + item.definition.id);
	}
}
