/*
 * Drives one shop button's look and purchase flow. OnShow refreshes the state and subscribes to
 * purchase review and store init events, and OnHide removes those subscriptions. OnReview picks
 * which of the price button, success sign and not-available sign is shown. TryBuy checks the store
 * and the internet before calling StoreManager.Buy, while OpenRouletteScreen plays a reward ad and
 * opens the bonus panel on success.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UIManager;

public class PurchaseButton : MonoBehaviour
{
    public PurchaseType purchaseType;
    public string purchaseID;
    public string callPlace;
    public GameObject purchaseBackground;
    public GameObject purchaseButton;
    public GameObject successSign;
    public GameObject notAvailableSign;

    public Text purchasePrice;

    /// <summary>
    /// Passed to GameStats.PurchaseSuccess; a true result shows the success sign instead of a
    /// price.
    /// </summary>
    public List<string> purchaseIDForSuccess = new List<string>();

    /// <summary>
    /// Calling OnShow twice without OnHide adds each handler twice, and the refresh then runs twice
    /// per event.
    /// </summary>
    public void OnShow()
    {
        OnReview();

        InAppHandler.ReviewInformationInAppEvent += OnReview;

        StoreManager.Instance.PurchaseInitEvent += Review;
    }

    public void OnHide()
    {
        InAppHandler.ReviewInformationInAppEvent -= OnReview;
        StoreManager.Instance.PurchaseInitEvent -= Review;
    }

    /// <summary>
    /// Refreshes only when the store reports a successful init; a false init leaves the current
    /// state.
    /// </summary>
    void Review(bool value)
    {
        if (value)
            OnReview();
    }

    /// <summary>
    /// For money buttons, an owned purchase shows the success sign. If not owned and there is no
    /// store or the store is uninitialized, the not-available sign shows; otherwise the store's
    /// price string is shown with the buy button. Free buttons show the localized free label in
    /// capitals only while a reward ad is ready, and always hide the background.
    /// </summary>
    public void OnReview()
    {
        if (purchaseType == PurchaseType.money)
        {
            if (GameStats.PurchaseSuccess(purchaseIDForSuccess) == false)
            {
                if (StoreManager.Instance != null)
                {
                    if (StoreManager.Instance.isInitialized)
                    {
                        purchasePrice.text = StoreManager.Instance.purchasePrice(purchaseID);
                        purchaseButton.SetActive(true);
                        successSign.SetActive(false);
                        notAvailableSign.SetActive(false);
                        if (purchaseBackground != null)
                            purchaseBackground.SetActive(true);
                    }
                    else
                    {
                        purchasePrice.text = string.Empty;
                        purchaseButton.SetActive(false);
                        successSign.SetActive(false);
                        notAvailableSign.SetActive(true);
                        if (purchaseBackground != null)
                            purchaseBackground.SetActive(false);
                    }                 
                }
                else
                {
                    purchasePrice.text = string.Empty;
                    purchaseButton.SetActive(false);
                    successSign.SetActive(false);
                    notAvailableSign.SetActive(true);
                    if (purchaseBackground != null)
                        purchaseBackground.SetActive(false);
                }
            }
            else
            {
                purchasePrice.text = string.Empty;
                purchaseButton.SetActive(false);
                successSign.SetActive(true);
                notAvailableSign.SetActive(false);
                if (purchaseBackground != null)
                    purchaseBackground.SetActive(false);
            }
        }
        else if (purchaseType == PurchaseType.free)
        {
            if (InterstitialManager.Instance.IsRewardReady)
            {
                purchasePrice.text = LocalizeSpace.Localizator.Instance.GetWord("free_price").ToUpper();
                purchaseButton.SetActive(true);
                successSign.SetActive(false);
                notAvailableSign.SetActive(false);
            }
            else
            {
                purchasePrice.text = string.Empty;
                purchaseButton.SetActive(false);
                successSign.SetActive(false);
                notAvailableSign.SetActive(true);
            }
            if (purchaseBackground != null)
                purchaseBackground.SetActive(false);
        }
    }

    public void TryBuy()
    {
        if (AudioManager.Instance)
            AudioManager.Instance.PlayTap();
        // An existing but uninitialized store returns with no feedback. A missing store still
        // opens the waiting panel and then goes straight to the no-internet panel.
        if (StoreManager.Instance != null && !StoreManager.Instance.isInitialized)
            return;
        PanelManager.Instance.OpenCooperativePanel(typeof(WaitingPanel), PanelPosition.Last);
        if (StoreManager.Instance == null)
            CallNoInternet();
        else
            InternetManager.Instance.InternetRequest(Buy, CallNoInternet);
    }

    void Buy()
    {
        Analytics.Menu_Shop_Buy(purchaseID);
        StoreManager.Instance.Buy(purchaseID, callPlace);
    }

    void CallNoInternet()
    {
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), PanelPosition.Last);
    }

    public void OpenRouletteScreen()
    {
        if (InterstitialManager.Instance.IsRewardReady)
        {
            Analytics.Menu_FreeCoins();
            // SuccessOpen is the third callback of ShowReward; the other two are null.
            InterstitialManager.Instance.ShowReward(callPlace, null, SuccessOpen, null);
        }
    }

    void SuccessOpen()
    {
        Analytics.Menu_FreeCoins_Turn("true");
        PanelManager.Instance.OpenCooperativePanel(typeof(BonusPanel), PanelPosition.Last);
    }
}
