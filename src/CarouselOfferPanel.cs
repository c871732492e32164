/*
 * Runs a full-screen offer that slides a row of pages across the screen in a loop and sells one
 * purchase item. ShowPanel parks the pages off to the left, reads the close-cross delay and the
 * button text from GccParser settings, fills in the price and starts AutoListing, which calls
 * ShowPage every delay seconds while the panel is active. UpdatePanel drives a countdown that
 * swaps a timed close cross for the plain one. Buying goes through an internet check and a waiting
 * panel before StoreManager. A store init event refreshes the price, and an in-app review event
 * closes the panel.
 */
using LocalizeSpace;
using System.Collections;
using System.Collections.Generic;
using UIManager;
using UnityEngine;
using UnityEngine.UI;


public class CarouselOfferPanel : Panel
{
    [SerializeField] private Text offerTimerCrossText;
    [SerializeField] private Image offerTimerCrossFiller;
    [SerializeField] private GameObject offerTimerCrossObj;
    [SerializeField] private GameObject offerCrossObj;

    /// <summary>
    /// Local x positions. A page enters at rightState, settles at centerState and leaves toward
    /// leftState; ShowPanel puts every page at leftState before the first slide.
    /// </summary>
    [SerializeField] private float leftState = -2500;
    [SerializeField] private float centerState;
    [SerializeField] private float rightState = 2500;
    /// <summary>
    /// delay is the number of real seconds between slides. speed is passed to LeanTween as each
    /// slide's duration, so a larger value gives a slower slide.
    /// </summary>
    [SerializeField] private float delay = 2;
    [SerializeField] private float speed = 2;
    [SerializeField] private GameObject[] Pages = new GameObject[4];

    /// <summary>
    /// currentPage is the index of the next page to slide in. ShowPanel never resets it, so
    /// reopening the panel continues the cycle where it stopped. lenght is the number of pages in
    /// the cycle.
    /// </summary>
    private int currentPage;
    private bool canClosePanel;
    private int lenght;

    /// <summary>
    /// Static, so one count is shared by all instances and survives closing; each ShowPanel adds
    /// one.
    /// </summary>
    private static int countShowOffer = 0;

    // Таймер  //
    private float maxTime = 5;
    /// <summary>
    /// Seconds since ShowPanel, advanced with scaled Time.deltaTime. When it reaches maxTime the
    /// timed cross hides and the plain close cross appears.
    /// </summary>
    private float timer;
    //---------//
    // Покупки //
    [SerializeField] private Text price;
    [SerializeField] private Text purchasButtonText;
    [SerializeField] private GameObject loader;
    //---------//
    //Analytics//
    private readonly string[] screens = new string[] { "depo" , "modes" , "characters", "noads" };
    //---------//

    public void Close()
    {
        AudioManager.Instance.PlayTap();
        // Notifies InterstitialManager before OnClose logs the close and removes this panel
        // through PanelManager.
        InterstitialManager.Instance.CloseOffer();
        OnClose();
    }

    public override void UpdatePanel()
    {
        base.UpdatePanel();
        Timer();
    }
    private void Timer()
    {
        if(offerCrossObj != null)
        {
            // Both crosses are set every frame from the same comparison, so exactly one shows when
            // both are assigned. If maxTime is zero or negative, the plain cross shows at once and
            // the countdown branch never runs, so timer / maxTime is never computed.
            offerCrossObj.SetActive(timer >= maxTime);
        }
        if(offerTimerCrossObj != null)
        {
            offerTimerCrossObj.SetActive(timer < maxTime);
        }

        if (timer < maxTime)
        {
            timer += Time.deltaTime;
            if (offerTimerCrossText != null)
            {
                // Whole seconds left, rounded to the nearest value: with maxTime 5 and timer 1.3
                // the label reads 4, from 3.7.
                offerTimerCrossText.text = Mathf.RoundToInt(maxTime - timer).ToString();
            }
            if (offerTimerCrossFiller != null)
            {
                // Fills from 0 toward 1: timer 2.5 of maxTime 5 gives 0.5.
                offerTimerCrossFiller.fillAmount = timer / maxTime;
            }
        }
    }
    private void OnClose()
    {
        Analytics.OfferClose("Сarousel");
        PanelManager.Instance.ClosePanel(typeof(CarouselOfferPanel));
    }

    public override void EscapePanel()
    {
        base.EscapePanel();
        Close();
    }

    protected override void SubscribePanel()
    {
        base.SubscribePanel();
        // The removals in UnsubscribePanel must match these lines, or a closed panel would keep
        // reacting to store init and review events.
        InAppHandler.ReviewInformationInAppEvent += ReviewEvent;
        StoreManager.Instance.PurchaseInitEvent += PurchaseInit;
    }

    private void PurchaseInit(bool value)
    {
        // The flag is ignored. PriceReview checks StoreManager.Instance.isInitialized on its own.
        PriceReview();
    }

    private void ReviewEvent()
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

        // With ads off, the last entry of Pages is left out of the cycle: with four pages, only
        // indices 0 to 2 are shown.
        if(!GccParser.Instance.AdsSettings.activity)
        {
            lenght = Pages.Length - 1;
        }
        else
        {
            lenght = Pages.Length;
        }

        // Таймер работает на рекламу //
        maxTime = GccParser.Instance.OfferSettings.carouselOfferSettings.crossAppearing;

        // The countdown starts again on every show.
        timer = 0;
        //----------------------------//

        // Изменение цены //
        PriceReview();
        //----------------//
        // Изменение текста кнопки // 
        if (purchasButtonText != null)
        {
            purchasButtonText.text = GccParser.Instance.OfferButtonText[Localizator.Instance.CurrentLanguage].ToUpper();
        }
        //------------------------//
        // Статистика проигрыша //
        GameStats.ChangeBeggar();
        //----------------------//
        // AppMetrica show offer
        Analytics.OfferShow("Сarousel");
        //----------------------//

        for (int i = 0; i < Pages.Length; i++)
        {
            // Parks all pages, including one left out of the cycle, so none is centered and the
            // first ShowPage has nothing to slide out.
            Pages[i].transform.localPosition = new Vector3(leftState, Pages[i].transform.localPosition.y, Pages[i].transform.localPosition.z);
        }

        ShowPage();
        StartCoroutine(AutoListing());
        countShowOffer++;
    }

    private void PriceReview()
    {
        string value = string.Empty;
        // The price appears only when the settings allow it and the store is initialized.
        // Otherwise the text is emptied and the loader stays visible until a later
        // PurchaseInitEvent re-runs this method.
        if (GccParser.Instance.OfferSettings.showPrice && StoreManager.Instance.isInitialized)
        {
            value = StoreManager.Instance.purchasePrice(GameStats.VipID);

            if (loader != null)
            {
                loader.SetActive(false);
            }
        }
        else
        {
            value = string.Empty;

            if (loader != null)
            {
                loader.SetActive(true);
            }
        }

        if (price != null)
        {
            price.text = value.ToUpper();
        }
    }

    IEnumerator AutoListing()
    {
        while (active)
        {
            // Real time, matching setIgnoreTimeScale on the tweens, so the carousel keeps turning
            // when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(delay);
            ShowPage();
        }
        yield return null;
    }

    public void OnBuyButtonClick()
    {
        AudioManager.Instance.PlayTap();
        // The waiting panel covers the screen during the internet check. Each of the two callbacks
        // closes it first.
        PanelManager.Instance.OpenCooperativePanel(typeof(WaitingPanel), PanelPosition.Last);
        InternetManager.Instance.InternetRequest(CallPurchase, CallNoInternet);
    }

    private void CallPurchase()
    {
        //AppMetrica
        Analytics.BeggarTapBuy();
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        // Buys the same VipID whose price PriceReview shows.
        StoreManager.Instance.Buy(GameStats.VipID, "CorouselOfferPanel");
    }

    private void CallNoInternet()
    {
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), PanelPosition.Last);
    }

    public void ShowPage()
    {
        // The incoming page jumps to rightState and then tweens to the center.
        Pages[currentPage].transform.localPosition = new Vector3(rightState, Pages[currentPage].transform.localPosition.y, Pages[currentPage].transform.localPosition.z);
        LeanTween.moveLocalX(Pages[currentPage], centerState, speed).setEase(LeanTweenType.easeInOutQuad).setIgnoreTimeScale(true);

        if (currentPage != 0)
        {
            // The outgoing page is the one before currentPage, or index lenght - 1 when
            // currentPage is 0. It slides left only if it sits within 0.1 of center. Example with
            // lenght 4 and currentPage 0: page 0 enters, and page 3 leaves if it is centered.
            if (Mathf.Abs(Pages[currentPage - 1].transform.localPosition.x - centerState) < .1f)
            {
                LeanTween.moveLocalX(Pages[currentPage - 1], leftState, speed).setEase(LeanTweenType.easeInOutQuad).setIgnoreTimeScale(true);
            }
        }
        else
        {
            if (Mathf.Abs(Pages[lenght - 1].transform.localPosition.x - centerState) < .1f)
            {
                LeanTween.moveLocalX(Pages[lenght - 1], leftState, speed).setEase(LeanTweenType.easeInOutQuad).setIgnoreTimeScale(true);
            }
        }

        currentPage++;
        // Wraps to 0 after the last page in the cycle. canClosePanel becomes true once a full
        // round has been shown.
        if (currentPage >= lenght)
        {
            currentPage = 0;
            canClosePanel = true;
        }
    }
}
