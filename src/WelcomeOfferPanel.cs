/*
 * Presents the welcome offer with localized labels and a price, and keeps its close cross hidden
 * behind a countdown. ShowPanel reads the delay from settings and resets the timer; UpdatePanel
 * then advances the timer every frame, showing a countdown ring until it runs out and the plain
 * cross after. Buying checks the internet under the waiting panel and then starts the store
 * purchase of the start offer. Any in-app information event closes the panel, and store
 * initialization refreshes the price.
 */
using UnityEngine;
using UIManager;
using UnityEngine.UI;
using LocalizeSpace;

public class WelcomeOfferPanel : Panel
{
    [SerializeField]
    private Text offerTimerCrossText;

    [SerializeField]
    private Image offerTimerCrossFiller;

    [SerializeField]
    private GameObject offerTimerCrossObj;

    [SerializeField]
    private GameObject offerCrossObj;

    [SerializeField]
    private Text price;

    [SerializeField]
    private Text purchasButtonText;

    [SerializeField]
    private Text stuntText;

    [SerializeField]
    private Text speedText;

    [SerializeField]
    private Text masteryText;

    [SerializeField]
    private GameObject loader;

    /// <summary>
    /// Countdown length in seconds taken from settings; timer counts up from 0 toward it.
    /// </summary>
    float maxTime;
    float timer;

    public void Close()
    {
        AudioManager.Instance.PlayTap();

        Analytics.WelcomeOfferCancel();

        PanelManager.Instance.ClosePanel(typeof(WelcomeOfferPanel));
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

    void PurchaseInit(bool value)
    {
        // The bool argument is ignored; the price is read again in every case.
        PriceReview();
    }

    void ReviewEvent()
    {
        // Because this goes through Close, an in-app information event is also logged as
        // WelcomeOfferCancel.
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
        // Read on every show, so reopening the panel restarts the countdown.
        maxTime = GccParser.Instance.WelcomeOfferSettings.staticOfferSettings.crossAppearing;
        timer = 0;

        PriceReview();

        if (purchasButtonText != null)
        {
            purchasButtonText.text = GccParser.Instance.WelcomeButtonText[Localizator.Instance.CurrentLanguage].ToUpper();
        }

        Analytics.WelcomeOfferShow();

        if (masteryText != null)
        {
            masteryText.text = Localizator.Instance.GetWord("Mastery") + "<color=#FEFF00FF>+</color>";
        }

        if (speedText != null)
        {
            speedText.text = Localizator.Instance.GetWord("Speed") + "<color=#FEFF00FF>+</color>";
        }

        if (stuntText != null)
        {
            stuntText.text = Localizator.Instance.GetWord("Stunts") + "<color=#FEFF00FF>+</color>";
        }
    }

    public override void UpdatePanel()
    {
        base.UpdatePanel();
        Timer();
    }

    void Timer()
    {
        if (offerCrossObj != null)
        {
            // These two objects are always set opposite to each other, so only one is active at a
            // time.
            offerCrossObj.SetActive(timer >= maxTime);
        }

        if (offerTimerCrossObj != null)
        {
            offerTimerCrossObj.SetActive(timer < maxTime);
        }

        if (timer < maxTime)
        {
            // The timer is increased after the visibility is set, so the cross appears on the
            // frame after timer reaches maxTime.
            timer += Time.deltaTime;

            if (offerTimerCrossText != null)
            {
                // For example, maxTime 5 and timer 1.3 show RoundToInt(3.7) = 4.
                offerTimerCrossText.text = Mathf.RoundToInt(maxTime - timer) + string.Empty;
            }

            if (offerTimerCrossFiller != null)
            {
                // Fill grows toward 1 as the timer runs; for example, 1.3 / 5 = 0.26.
                offerTimerCrossFiller.fillAmount = timer / maxTime;
            }
        }

    }

    void PriceReview()
    {
        string priceText = string.Empty;

        // The price shows only when settings allow it and the store is initialized; otherwise the
        // loader is shown and the price is blank.
        if (GccParser.Instance.WelcomeOfferSettings.showPrice && StoreManager.Instance.isInitialized)
        {
            priceText = StoreManager.Instance.purchasePrice(GameStats.startOfferID);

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
        AudioManager.Instance.PlayTap();
        Analytics.WelcomeOfferTapBuy();

        PanelManager.Instance.OpenCooperativePanel(typeof(WaitingPanel), PanelPosition.Last);

        // InternetRequest leads to CallPurchase when the check succeeds and to CallNoInternet when
        // it fails.
        InternetManager.Instance.InternetRequest(CallPurchase, CallNoInternet);
    }

    void CallPurchase()
    {
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        // The label "WelcomeOfferPanel" is passed to the store as the place the purchase came
        // from.
        StoreManager.Instance.Buy(GameStats.startOfferID, "WelcomeOfferPanel");
    }

    void CallNoInternet()
    {
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), PanelPosition.Last);
    }
}
