/*
 * Shows a static purchase offer whose close cross waits behind a countdown. Each UpdatePanel
 * advances a timer and shows a timer cross with rounded remaining seconds and a filling image
 * until crossAppearing seconds pass; then the real cross appears. ShowPanel resets the timer and
 * fills the price and button text from settings. The price stays blank with a loader until the
 * store is initialized, and PurchaseInitEvent re-renders it.
 */
using TypeReferences;
using UIManager;
using UnityEngine;
using UnityEngine.UI;

public class StaticOfferPanel : Panel
{
    [SerializeField]
    Text offerTimerCrossText;

    [SerializeField]
    Image offerTimerCrossFiller;

    [SerializeField]
    GameObject offerTimerCrossObj;

    [SerializeField]
    GameObject offerCrossObj;

    [SerializeField]
    Text price;

    [SerializeField]
    Text purchasButtonText;

    [SerializeField]
    GameObject removeAdsInfo;

    [SerializeField]
    GameObject loader;

    /// <summary>
    /// Seconds since ShowPanel; it counts up to maxTime and then stops.
    /// </summary>
    float timer;
    /// <summary>
    /// 5 applies until ShowPanel assigns the configured value.
    /// </summary>
    float maxTime = 5;

    /// <summary>
    /// Закриття панелі
    /// </summary>
    public void Close()
    {
        AudioManager.Instance.PlayTap();
        InterstitialManager.Instance.CloseOffer();
        OnClose();
    }

    public override void UpdatePanel()
    {
        base.UpdatePanel();

        Timer();
    }

    void Timer()
    {
        // Visibility is set before the increment, so on the frame where timer passes maxTime the
        // countdown still shows, and the real cross appears on the next frame.
        if (offerCrossObj != null)
        {
            offerCrossObj.SetActive(timer >= maxTime);
        }

        if (offerTimerCrossObj != null)
        {
            offerTimerCrossObj.SetActive(timer < maxTime);
        }

        if (timer < maxTime)
        {
            // With maxTime 5 and timer 2.4, the text reads 3 and the fill is 0.48.
            timer += Time.deltaTime;

            if (offerTimerCrossText != null)
            {
                offerTimerCrossText.text = Mathf.RoundToInt(maxTime - timer).ToString();
            }

            if (offerTimerCrossFiller != null)
            {
                offerTimerCrossFiller.fillAmount = timer / maxTime;
            }
        }
    }

    void OnClose()
    {
        Analytics.OfferClose("Static");
        PanelManager.Instance.ClosePanel(typeof(StaticOfferPanel));
    }

    public override void EscapePanel()
    {
        base.EscapePanel();
        Close();
    }

    protected override void SubscribePanel()
    {
        base.SubscribePanel();

        InAppHandler.ReviewInformationInAppEvent += ReviewEvent;
        StoreManager.Instance.PurchaseInitEvent += PurchaseInit;
    }

    /// <summary>
    /// The reported bool is ignored; the price is simply re-rendered.
    /// </summary>
    private void PurchaseInit(bool value)
    {
        PriceReview();
    }

    /// <summary>
    /// Any in-app review event closes the offer by the same path as the close button, including the
    /// tap sound and the close analytics.
    /// </summary>
    void ReviewEvent()
    {
        Close();
    }

    protected override void UnsubscribePanel()
    {
        base.UnsubscribePanel();

        InAppHandler.ReviewInformationInAppEvent -= ReviewEvent;
        StoreManager.Instance.PurchaseInitEvent -= PurchaseInit;
    }

    public override void ShowPanel()
    {
        base.ShowPanel();

        maxTime = GccParser.Instance.OfferSettings.staticOfferSettings.crossAppearing;
        timer = 0;

        if (removeAdsInfo != null)
        {
            removeAdsInfo.SetActive(GccParser.Instance.AdsSettings.activity);
        }

        PriceReview();

        if(purchasButtonText != null)
        {
            purchasButtonText.text = GccParser.Instance.OfferButtonText[LocalizeSpace.Localizator.Instance.CurrentLanguage].ToUpper();
        }

        GameStats.ChangeBeggar();
        Analytics.OfferShow("Static");
    }

    /// <summary>
    /// Ціна товару
    /// </summary>
    void PriceReview()
    {
        string priceText = string.Empty;

        // The price shows only when offer settings allow it and the store is initialized;
        // otherwise the text is empty and the loader shows, even when showPrice is off.
        if (GccParser.Instance.OfferSettings.showPrice && StoreManager.Instance.isInitialized)
        {
            priceText = StoreManager.Instance.purchasePrice(GameStats.VipID);

            if (loader != null)
            {
                loader.SetActive(false);
            }
        }
        else
        {
            priceText = string.Empty;

            if (loader != null)
            {
                loader.SetActive(true);
            }
        }

        if (price != null)
        {
            price.text = priceText.ToUpper();
        }
    }

    public void OnBuyButtonClick()
    {
        PanelManager.Instance.OpenCooperativePanel(typeof(WaitingPanel), PanelPosition.Last);
        // The purchase starts only after the internet check succeeds, and both callbacks close the
        // waiting panel first.
        InternetManager.Instance.InternetRequest(CallPurchase, CallNoInternet);
    }

    private void CallPurchase()
    {
        Analytics.BeggarTapBuy();
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        StoreManager.Instance.Buy(GameStats.VipID, "StaticOfferPanel");
    }

    private void CallNoInternet()
    {
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), PanelPosition.Last);
    }
}
