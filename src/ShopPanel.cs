/*
 * Drives the shop screen. On show it hides the restore button and toggles the ad-related objects
 * by the ads activity setting. Tabs switch by fading each sub-panel's canvas group and flipping
 * its button animator. The chosen tab index lives in GameStats.NumberOfShopSubPanel, so
 * ReviewPanel restores it and ReviewFreeAlert reads it. Restoring purchases shows a waiting panel
 * and checks the internet, then either runs the store restore or shows a no-internet panel.
 */
using System.Collections.Generic;
using UIManager;
using UnityEngine;

/// <summary>
/// One shop tab: a content area shown or hidden through its canvas group, and a button animator
/// whose Active bool marks it as selected.
/// </summary>
[System.Serializable]
public class ShopsSubPanels
{
    public CanvasGroup area;
    public Animator button;
}

public class ShopPanel : Panel
{
    [SerializeField]
    Animator freeAlert;

    [SerializeField]
    GameObject restoreButton;

    [SerializeField]
    GameObject adsReward;

    [SerializeField]
    GameObject adsPurchase;

    [SerializeField]
    GameObject adsPhrase;

    [SerializeField]
    List<ShopsSubPanels> shopsSubPanels = new List<ShopsSubPanels>();

    public override void ShowPanel()
    {
        base.ShowPanel();

        restoreButton.SetActive(false);

        if (adsReward != null)
        {
            adsReward.SetActive(GccParser.Instance.AdsSettings.activity);
        }

        if (adsPurchase != null)
        {
            adsPurchase.SetActive(GccParser.Instance.AdsSettings.activity);
        }

        if (adsPhrase != null)
        {
            adsPhrase.SetActive(GccParser.Instance.AdsSettings.activity);
        }
    }

    /// <summary>
    /// Index 0 logs the offers event and any other index logs the respect-points event; the index
    /// is stored before the tabs switch.
    /// </summary>
    public void ActiveSubPanel(int num)
    {
        AudioManager.Instance.PlayTap();

        if (num == 0)
        {
            Analytics.OffersShopButton();
        }
        else
        {
            Analytics.RespectsPointShopButton();
        }

        GameStats.NumberOfShopSubPanel = num;
        ActiveShopSubPanel(num);
    }

    /// <summary>
    /// Only the entry at num becomes visible and clickable, and all others get alpha 0 and block no
    /// raycasts, so hidden tabs take no taps; an index outside the list hides every area.
    /// </summary>
    void ActiveShopSubPanel(int num)
    {
        for (int i = 0; i < shopsSubPanels.Count; i++)
        {
            if (i == num)
            {
                if (shopsSubPanels[i].area != null)
                {
                    shopsSubPanels[i].area.alpha = 1;
                    shopsSubPanels[i].area.blocksRaycasts = true;
                    shopsSubPanels[i].area.interactable = true;
                }

                if (shopsSubPanels[i].button != null)
                {
                    shopsSubPanels[i].button.SetBool("Active", true);
                }
            }
            else
            {
                if (shopsSubPanels[i].area != null)
                {
                    shopsSubPanels[i].area.alpha = 0;
                    shopsSubPanels[i].area.blocksRaycasts = false;
                    shopsSubPanels[i].area.interactable = false;
                }

                if (shopsSubPanels[i].button != null)
                {
                    shopsSubPanels[i].button.SetBool("Active", false);
                }
            }
        }

        ReviewFreeAlert();
    }

    public override void ReviewPanel()
    {
        base.ReviewPanel();
        ActiveShopSubPanel(GameStats.NumberOfShopSubPanel);
        ReviewFreeAlert();
    }

    void ReviewFreeAlert()
    {
        if (!GameInfoParser.instance.gameInfo.paid)
        {
            if (freeAlert != null)
            {
                // The alert animates only for unpaid games with a ready reward ad while the shop
                // is not on sub-panel 1; for example, a ready reward on sub-panel 0 turns it on.
                freeAlert.SetBool("Active", InterstitialManager.Instance.IsRewardReady && GameStats.NumberOfShopSubPanel != 1);
            }
        }
        else
        {
            if (freeAlert != null)
            {
                freeAlert.SetBool("Active", false);
            }
        }
    }

    public override void EscapePanel()
    {
        base.EscapePanel();
        CloseShopScreen();
    }

    public void CloseShopScreen()
    {
        AudioManager.Instance.PlayTap();

        Analytics.Menu_Shop();

        // Resets the stored tab so the next ReviewPanel opens sub-panel 1.
        GameStats.NumberOfShopSubPanel = 1;

        PanelManager.Instance.ClosePanel(typeof(ShopPanel));
    }

    public void RestorePurchase()
    {
        AudioManager.Instance.PlayTap();
        PanelManager.Instance.OpenCooperativePanel(typeof(WaitingPanel), PanelPosition.Last);
        InternetManager.Instance.InternetRequest(RestoreSuccess, RestoreFail);
    }

    void RestoreSuccess()
    {
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        StoreManager.Instance.RestorePurchases();
    }

    void RestoreFail()
    {
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), PanelPosition.Last);
    }
}
