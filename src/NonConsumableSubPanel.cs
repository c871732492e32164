/*
 * Tile for a product bought once. When GameStats.PurchaseSuccess reports the listed IDs as bought,
 * it shows the success sign, hides the button sign and the not-available sign, and turns CallBuy
 * into a no-op.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LocalizeSpace;

public class NonConsumableSubPanel : ConsumableSubPanel
{
    public GameObject successSign;
    public GameObject buttonSign;

    /// <summary>
    /// IDs passed to GameStats.PurchaseSuccess to decide whether this product is owned.
    /// </summary>
    public List<string> purchaseIDForSuccess = new List<string>();

    public override void ReviewPanel()
    {
        base.ReviewPanel();

        if (successSign != null)
        {
            successSign.SetActive(GameStats.PurchaseSuccess(purchaseIDForSuccess));
        }

        if (buttonSign != null)
        {
            buttonSign.SetActive(!GameStats.PurchaseSuccess(purchaseIDForSuccess));
        }

        // Runs after the base has set this sign from store readiness, so an owned product hides it
        // even when the store is not ready.
        if (notAvailableSign != null && GameStats.PurchaseSuccess(purchaseIDForSuccess))
        {
            notAvailableSign.SetActive(false);
        }
    }

    protected override void CallBuy()
    {
        // Once the product is owned, TryBuy only plays the tap sound.
        if (!GameStats.PurchaseSuccess(purchaseIDForSuccess))
        {
            base.CallBuy();
        }
    }
}
