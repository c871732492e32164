/*
 * On the no-ads purchase, records no-ads as bought and disables the banner before base success.
 */
using UnityEngine;

public class NoAdsInAppHandler : InAppHandler {

    void Start()
    {
        purchaseID = GameStats.noAdsID;
    }

    override protected void Success()
    {
        GameStats.SetBoughtNoAds(true);
        AMEvents.Ad.Banner.DisableAd();
        base.Success();
    }
}
