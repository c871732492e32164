/*
 * Handles the VIP purchase, which a cross click from InterstitialManager can also start. The click
 * logs analytics, shows a waiting panel, checks the internet and buys with the place "Cross".
 * Success unlocks each character, each skin of each character, each mission stage, no-ads and
 * skins, then disables the banner and closes both offer panels.
 */
using UnityEngine;
using UIManager;

public class OfferInAppHandler : InAppHandler
{
    protected override void Subscribe()
    {
        base.Subscribe();

        // Set here instead of in Start because this class has no Start. Subscribe runs from
        // OnEnable, so the ID is in place before any store event is matched.
        purchaseID = GameStats.VipID;
        InterstitialManager.CrossEvent += CrossClick;
    }

    protected override void Unsubscribe()
    {
        base.Unsubscribe();

        InterstitialManager.CrossEvent -= CrossClick;
    }

    void CrossClick()
    {
        Analytics.CrossClick();
        CallBuy();
    }

    void CallBuy()
    {
        PanelManager.Instance.OpenCooperativePanel(typeof(WaitingPanel), PanelPosition.Last);
        // CallPurchase runs when the internet check succeeds and CallNoInternet when it fails;
        // each closes the waiting panel first.
        InternetManager.Instance.InternetRequest(CallPurchase, CallNoInternet);
    }

    void CallPurchase()
    {
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        StoreManager.Instance.Buy(purchaseID, "Cross");
    }

    void CallNoInternet()
    {
        if (PanelManager.Instance)
        {
            PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
            PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), PanelPosition.Last);
        }
    }

    override protected void Success()
    {
        for (int i = 0; i < GameInfoParser.instance.GetCharacterCount(); i++)
        {
            GameStats.SetBoughtCharacter(i, true);
        }

        for (int i = 0; i < GameInfoParser.instance.GetCharacterCount(); i++)
        {
            for (int j = 0; j < GameInfoParser.instance.GetSkinCount(); j++)
            {
                GameStats.SetBoughtSkin(i, j, true);
            }
        }

        for (int i = 0; i < GameInfoParser.instance.Locations.Count; i++)
        {
            for (int j = 0; j < GameInfoParser.instance.Locations[i].missionsInfo.Count; j++)
            {
                GameStats.SetBoughtStage(i, j, true);
            }
        }

        GameStats.SetBoughtNoAds(true);
        GameStats.SetBoughtSkins(true);
        AMEvents.Ad.Banner.DisableAd();

        if (PanelManager.Instance)
        {
            PanelManager.Instance.ClosePanel(typeof(StaticOfferPanel));
            PanelManager.Instance.ClosePanel(typeof(CarouselOfferPanel));
        }

        base.Success();
    }
}
