/*
 * Base for store tiles. While subscribed, it re-runs ReviewPanel on every in-app information
 * event, and through Review when the store reports initialization with true. It also holds the
 * button, sign and price fields that subclasses fill in.
 */
using UnityEngine;
using UnityEngine.UI;
using UIManager;

public class PurchaseSubPanel : SubPanel
{

    public GameObject purchaseButton;

    public GameObject notAvailableSign;

    public Text purchasePrice;

    protected override void SubscribePanel()
    {
        base.SubscribePanel();
        InAppHandler.ReviewInformationInAppEvent += ReviewPanel;
        // StoreManager.Instance is used without a null check, so it must exist whenever the panel
        // subscribes or unsubscribes.
        StoreManager.Instance.PurchaseInitEvent += Review;
    }

    protected override void UnsubscribePanel()
    {
        base.UnsubscribePanel();
        InAppHandler.ReviewInformationInAppEvent -= ReviewPanel;
        StoreManager.Instance.PurchaseInitEvent -= Review;
    }

    protected void Review(bool value)
    {
        // A false result is ignored and the panel keeps its previous state.
        if (value)
        {
            ReviewPanel();
        }
    }
}
