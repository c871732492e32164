/*
 * Shows a single store product. ReviewPanel shows the price and the buy button when the store is
 * initialized, and shows the not-available sign otherwise. TryBuy plays a tap and calls CallBuy,
 * which shows the waiting panel and runs an internet check. On success, Buy closes the waiting
 * panel and starts the store purchase. On failure, CallNoInternet swaps the waiting panel for the
 * no-internet panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UIManager;
using LocalizeSpace;

public class ConsumableSubPanel : PurchaseSubPanel
{

    /// <summary>
    /// Product identifier used both for the price lookup and for the purchase.
    /// </summary>
    public string purchaseID;
    /// <summary>
    /// Label passed along with the purchase to StoreManager.Buy.
    /// </summary>
    public string callPlace;

    public override void ReviewPanel()
    {
        base.ReviewPanel();

        if (purchasePrice != null)
        {
            // While the store is not ready the price text is left empty.
            purchasePrice.text = Ready() ? StoreManager.Instance.purchasePrice(purchaseID) : string.Empty;
        }


        if (purchaseButton != null)
        {
            purchaseButton.SetActive(Ready());
        }

        if (notAvailableSign != null)
        {
            notAvailableSign.SetActive(!Ready());
        }

    }

    protected virtual bool Ready()
    {
        return StoreManager.Instance != null && StoreManager.Instance.isInitialized;
    }

    public void TryBuy()
    {
        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlayTap();
        }

        CallBuy();
    }

    protected virtual void CallBuy()
    {
        if (StoreManager.Instance != null)
        {
            // If the store exists but is not initialized, nothing happens: no waiting panel and no
            // message.
            if (StoreManager.Instance.isInitialized)
            {
                PanelManager.Instance.OpenCooperativePanel(typeof(WaitingPanel), PanelPosition.Last);

                InternetManager.Instance.InternetRequest(Buy, CallNoInternet);
            }
        }
        else
        {
            // With no store, the waiting panel opens and CallNoInternet closes it at once, so the
            // user ends up seeing the no-internet panel.
            PanelManager.Instance.OpenCooperativePanel(typeof(WaitingPanel), PanelPosition.Last);

            CallNoInternet();
        }
    }
    protected void Buy()
    {
        Analytics.Menu_Shop_Buy(purchaseID);

        // The waiting panel is closed before the store purchase call.
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        StoreManager.Instance.Buy(purchaseID, callPlace);
    }

    protected void CallNoInternet()
    {
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), PanelPosition.Last);
    }
}
