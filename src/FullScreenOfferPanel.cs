/*
 * Runs a full-screen boots offer. Showing it pauses game time, counts the view for the session,
 * fills the localized texts and store price, and switches music to a random snapshot from the
 * list; hiding it restores time scale and the earlier snapshot. A store initialization event
 * refreshes the price, and a review event closes the panel. Buying opens a waiting panel, checks
 * the connection, then either starts the purchase or shows a no-internet panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LocalizeSpace;
using UIManager;
using TypeReferences;

public class FullScreenOfferPanel : Panel
{
    [SerializeField]
    private Text moreMastery;
    [SerializeField]
    private Text moreSpeed;
    [SerializeField]
    private Text disCountPrice;
    [SerializeField]
    private Text purchasButtonText;
    [SerializeField]
    private GameObject loader;

    [SerializeField]
    private List<MusicID> musicID = new List<MusicID>();
    protected int currentMusicID;
    /// <summary>
    /// Snapshot that was playing before the offer, restored on hide; if MusicActivate skipped, it
    /// keeps its earlier value (None at first).
    /// </summary>
    protected MusicID previousMusicID = MusicID.None;

    /// <summary>
    /// The same bonus string fills the {0} placeholder of both the MoreSpeed and MoreMastery texts.
    /// </summary>
    protected const string percent = "+100%";

    public void Close()
    {
        AudioManager.Instance.PlayTap();
        InterstitialManager.Instance.CloseOffer();
        OnClose();
    }
    /// <summary>
    /// Shared close path: logs analytics, closes the panel through PanelManager and clears the flag
    /// marking an offer opened from a button.
    /// </summary>
    void OnClose()
    {
        Analytics.FullScreenOfferClose();
        PanelManager.Instance.ClosePanel(typeof(FullScreenOfferPanel));
        GameStats.fullScreenFromButton = false;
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
        PriceReview();
    }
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
        // A time scale of 0 freezes time-scaled updates while the offer is up; HidePanel sets it
        // back to 1, not to any value held before.
        Time.timeScale = 0;
        GameStats.CountInSession++;
        PriceReview();
        if (purchasButtonText != null)
        {
            purchasButtonText.text = Localizator.Instance.GetWord("GetTheCoolestShoes");
        }
        if (moreSpeed != null)
        {
            moreSpeed.text = string.Format(Localizator.Instance.GetWord("MoreSpeed"), percent);
        }
        if (moreMastery != null)
        {
            moreMastery.text = string.Format(Localizator.Instance.GetWord("MoreMastery"), percent);
        }
        Analytics.FullScreenOfferShow();
        MusicActivate();
    }
    public override void HidePanel()
    {
        base.HidePanel();
        Time.timeScale = 1;
        MusicDeactivate();
    }
    void MusicActivate()
    {
        if (AudioManager.Instance && musicID.Count > 0)
        {
            previousMusicID = AudioManager.Instance.currentID;
            // The int overload of Random.Range excludes the maximum, so with three entries the
            // index is 0, 1 or 2.
            currentMusicID = UnityEngine.Random.Range(0, musicID.Count);
            AudioManager.Instance.ApplySnapShot(musicID[currentMusicID]);
        }
    }
    void MusicDeactivate()
    {
        if (AudioManager.Instance)
        {
            AudioManager.Instance.ApplySnapShot(previousMusicID);
        }
    }
    void PriceReview()
    {
        string price = string.Empty;
        // Until the store is initialized the price text is empty and the loader shows;
        // PurchaseInit reruns this when initialization is reported.
        if (StoreManager.Instance.isInitialized)
        {
            price = string.Format(Localizator.Instance.GetWord("only_for"), StoreManager.Instance.purchasePrice(GameStats.bootsOfferID).ToString());
        }
        else
            price = string.Empty;
        if (disCountPrice != null)
        {
            disCountPrice.text = price;
        }
        if (loader != null)
        {
            loader.SetActive(!StoreManager.Instance.isInitialized);
        }
    }
    public void OnBuyButtonClick()
    {
        // The waiting panel covers the connection check, and both callbacks close it before going
        // on.
        PanelManager.Instance.OpenCooperativePanel(typeof(WaitingPanel), PanelPosition.Last);
        InternetManager.Instance.InternetRequest(CallPurchase, CallNoInternet);
    }
    void CallPurchase()
    {
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        StoreManager.Instance.Buy(GameStats.bootsOfferID, "FullScreenOfferPanel");
    }
    void CallNoInternet()
    {
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), PanelPosition.Last);
    }
}
