/*
 * Runs the main menu. ShowPanel syncs the selected location with the active one and either queues
 * an interstitial after a short realtime delay or applies a random music snapshot. ReviewPanel
 * refreshes shop and offer button visibility, resets the time scale, redraws the location buttons
 * and the selected location's info (available, not available, or VIP-locked), and sets the
 * tutorial blocker. Location buttons are wired in SubscribePanel: tapping another location selects
 * it and redraws, while tapping the selected one opens the stage flow or a VIP purchase. Purchase,
 * reward and shop actions check the internet or store first and fall back to NoInternetPanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UIManager;
using UnityEngine;
using UnityEngine.UI;
using TypeReferences;
using LocalizeSpace;

public class MenuPanel : Panel
{
    [SerializeField]
    private Animator freeAlert;

    //Магазин
    [SerializeField]
    private GameObject shopObject;

    [SerializeField]
    private GameObject blackBlocker;

    [SerializeField]
    private GameObject modePrefab;

    /// <summary>
    /// Candidate music IDs; currentMusicID holds the random index last picked from this list.
    /// </summary>
    [SerializeField]
    private List<MusicID> musicID = new List<MusicID>();
    protected int currentMusicID;

    [SerializeField]
    private Text starInformation;

    //Сцена локации
    [SerializeField]
    private LocationPanelInfo locationInfo;

    //Локации
    [SerializeField]
    private List<LocationButtonInfo> locationButtonsInfos = new List<LocationButtonInfo>();

    [SerializeField]
    private GameObject fullScreenButton;

    /// <summary>
    /// Delay in realtime seconds before the interstitial is shown from ShowPanel.
    /// </summary>
    private const float interstitialDelay = 0.2f;

    #region Panel

    public override void ShowPanel()
    {
        base.ShowPanel();

        // Selection starts equal to the active location each time the menu opens.
        GameStats.SetSelectLocation(GameStats.GetLocation());

        // With an interstitial ready, the random music ID is only stored on AudioManager.currentID
        // instead of applied as a snapshot, and the ad is shown after interstitialDelay via
        // CallAction.
        if (InterstitialManager.Instance.OfferReady)
        {
            currentMusicID = UnityEngine.Random.Range(0, musicID.Count);
            AudioManager.Instance.currentID = musicID[currentMusicID];
            StartCoroutine(CallAction(InterstitialManager.Instance.ShowInterstitial, interstitialDelay));
        }
        else
        {
            MusicActivate();
        }
    }

    void OpenBeggar()
    {
        PanelManager.Instance.OpenCooperativePanel(typeof(CarouselOfferPanel), PanelPosition.Last);
    }

    /// <summary>
    /// Shop object is hidden once the game is paid and the full-screen button once boots are
    /// bought. ReviewInapp also calls LocationInfoReview, so the selected location's panel is
    /// rebuilt here as well.
    /// </summary>
    public override void ReviewPanel()
    {
        base.ReviewPanel();

        if (shopObject != null)
            shopObject.SetActive(!GameInfoParser.instance.gameInfo.paid);

        if (fullScreenButton != null)
            fullScreenButton.SetActive(!GameStats.BoughtBoots);

        // Restores normal game speed in case the time scale was left at another value before the
        // menu was reviewed.
        Time.timeScale = 1;

        LocationButtonInfoReview();
        RespectReview();
        ReviewInapp();
        DisableBlackBlocker();
    }

    private void MusicActivate()
    {
        // Needs an AudioManager and a non-empty list; Random.Range with ints excludes the upper
        // bound, so three IDs give an index of 0, 1 or 2.
        if (AudioManager.Instance && musicID.Count > 0)
        {
            currentMusicID = UnityEngine.Random.Range(0, musicID.Count);
            AudioManager.Instance.ApplySnapShot(musicID[currentMusicID]);
        }
    }
    #endregion Panel

    /// <summary>
    /// Waits in realtime, so the delay still elapses when Time.timeScale is 0.
    /// </summary>
    IEnumerator CallAction(Action action, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);

        action?.Invoke();
    }

    /// <summary>
    /// For an unpaid game the free alert's "Active" flag mirrors reward readiness; for a paid one
    /// it is forced off. It ends with LocationInfoReview, so every reward-ready event also redraws
    /// the location info.
    /// </summary>
    private void ReviewInapp()
    {
        //Отслеживание рекламной миссии
        if (!GameInfoParser.instance.gameInfo.paid)
        {
            if (freeAlert != null)
                freeAlert.SetBool("Active", InterstitialManager.Instance.IsRewardReady);
        }
        else
        if (freeAlert != null)
            freeAlert.SetBool("Active", false);

        LocationInfoReview();
    }

    #region OpenButtons

    public override void EscapePanel()
    {
        base.EscapePanel();

        Exit();
    }

    public void Exit()
    {
        AudioManager.Instance.PlayTap();

        PanelManager.Instance.OpenCooperativePanel(typeof(ExitPanel), PanelPosition.Last);
    }

    /// <summary>
    /// Free-run mode is switched off first. A location with at most one mission goes straight to
    /// loading the game. Otherwise, at stage 0 with stage 0 bought, exactly one available level
    /// also skips the stage screen; for example, three missions at stage 0 with one available level
    /// load the game directly. Every other case opens StagePanel.
    /// </summary>
    public void OpenStageScreen()
    {
        GameStats.SetFreeRunMode(false);

        if (GameInfoParser.instance.Locations[GameStats.GetLocation()].missionsInfo.Count <= 1)
        {
            GameStats.inMenu = false;
            PanelManager.Instance.OpenPanel(typeof(LoadingPanel), PanelPosition.Last);
        }
        else
        {
            //Проверяем условие, когда первый уровень первой локации не пройден
            if (GameStats.GetStage(GameStats.GetLocation()) == 0 && GameStats.GetBoughtStage(GameStats.GetLocation(), 0))
            {
                int levels = GameInfoParser.instance.AvailableLevels(GameStats.GetLocation(),
                    GameStats.GetStage(GameStats.GetLocation()));

                if (levels == 1)
                {
                    GameStats.inMenu = false;
                    PanelManager.Instance.OpenPanel(typeof(LoadingPanel), PanelPosition.Last);
                }
                else
                {
                    Analytics.Menu_Choose_Loc();
                    PanelManager.Instance.OpenPanel(typeof(StagePanel), PanelPosition.Last);
                }
            }
            else
            {
                Analytics.Menu_Choose_Loc();
                PanelManager.Instance.OpenPanel(typeof(StagePanel), PanelPosition.Last);
            }
        }
    }

    void StartButtonText()
    {
        if (locationInfo.startButtonName != null)
            locationInfo.startButtonName.text = Localizator.Instance.GetWord("Start").ToUpper();
    }

    /// <summary>
    /// Acts only for an unpaid game. It opens the shop on sub-panel 1 when the store is
    /// initialized, otherwise NoInternetPanel; the analytics event is sent in both cases.
    /// </summary>
    public void OpenShopScreen()
    {
        if (!GameInfoParser.instance.gameInfo.paid)
        {
            AudioManager.Instance.PlayTap();

            if (GenericSingletonClass<StoreManager>.Instance.isInitialized)
            {
                GameStats.NumberOfShopSubPanel = 1;
                ShopSuccess();
            }
            else
                InternetFail();

            Analytics.Open_Shop("MenuPanel");
        }
    }

    /// <summary>
    /// Marks that the full-screen offer came from the menu button before opening it.
    /// </summary>
    public void OpenFullScreenOffer()
    {
        GameStats.fullScreenFromButton = true;
        GameStats.sourceFullScreenOffer = "MenuPanel";
        AudioManager.Instance.PlayTap();
        PanelManager.Instance.OpenCooperativePanel(typeof(FullScreenOfferPanel), PanelPosition.Last);
    }

    /// <summary>
    /// Same flow as OpenShopScreen, but it opens sub-panel 0 and reports a different analytics
    /// source.
    /// </summary>
    public void OpenFromLeftPanelShopScreen()
    {
        if (!GameInfoParser.instance.gameInfo.paid)
        {
            AudioManager.Instance.PlayTap();

            if (GenericSingletonClass<StoreManager>.Instance.isInitialized)
            {
                GameStats.NumberOfShopSubPanel = 0;
                ShopSuccess();
            }
            else
                InternetFail();

            Analytics.Open_Shop("MenuLeftPanel");
        }
    }

    void ShopSuccess()
    {
        Analytics.Menu_Shop();
        PanelManager.Instance.OpenCooperativePanel(typeof(ShopPanel), PanelPosition.Last);
    }

    #region Beggar Offer

    /// <summary>
    /// WaitingPanel is opened before the internet check and closed by both outcomes: CallPurchase
    /// on success, InternetFail on failure.
    /// </summary>
    public void BuyClick()
    {
        AudioManager.Instance.PlayTap();

        PanelManager.Instance.OpenCooperativePanel(typeof(WaitingPanel), PanelPosition.Last);

        GenericSingletonClass<InternetManager>.Instance.InternetRequest(CallPurchase, InternetFail);
    }

    private void CallPurchase()
    {
        Analytics.Menu_Offer();
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        // Buys the VIP product, tagging the purchase with "Menu" as its source.
        GenericSingletonClass<StoreManager>.Instance.Buy(GameStats.VipID, "Menu");
    }

    /// <summary>
    /// Same flow as BuyClick, but the purchase is tagged "RightBarMenuPanel" and sends no
    /// Menu_Offer event.
    /// </summary>
    public void BuyClickFromDepo()
    {
        AudioManager.Instance.PlayTap();

        PanelManager.Instance.OpenCooperativePanel(typeof(WaitingPanel), PanelPosition.Last);

        GenericSingletonClass<InternetManager>.Instance.InternetRequest(CallPurchaseFromDepo, InternetFail);
    }

    private void CallPurchaseFromDepo()
    {
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        GenericSingletonClass<StoreManager>.Instance.Buy(GameStats.VipID, "RightBarMenuPanel");
    }

    /// <summary>
    /// Closes WaitingPanel before showing NoInternetPanel, so one handler serves the purchase paths
    /// that opened it and the shop and reward paths.
    /// </summary>
    private void InternetFail()
    {
        PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), PanelPosition.Last);
    }

    #endregion Beggar Offer

    public void OpenBeggarScreen()
    {
        AudioManager.Instance.PlayTap();

        BuyClick();
    }

    /// <summary>
    /// Switches to free-run mode and leaves the menu, so LoadingPanel loads the game scene for the
    /// current location.
    /// </summary>
    public void OpenFreeRunScreen()
    {
        AudioManager.Instance.PlayTap();

        GameStats.SetFreeRunMode(true);
        GameStats.inMenu = false;
        PanelManager.Instance.OpenPanel(typeof(LoadingPanel), PanelPosition.Last);
    }

    public void OpenSettingsScreen()
    {
        AudioManager.Instance.PlayTap();

        Analytics.Menu_Settings();
        PanelManager.Instance.OpenCooperativePanel(typeof(OptionsPanel), PanelPosition.Last);
    }

    /// <summary>
    /// Reward is attempted only after the internet check passes, and SuccessToShowReward then still
    /// requires a ready reward.
    /// </summary>
    public void OpenRouletteScreen()
    {
        AudioManager.Instance.PlayTap();

        GenericSingletonClass<InternetManager>.Instance.InternetRequest(SuccessToShowReward, InternetFail);
    }

    void SuccessToShowReward()
    {
        if (InterstitialManager.Instance.IsRewardReady)
        {
            Analytics.Menu_FreeCoins();
            // SuccessOpen is passed as ShowReward's third callback and opens BonusPanel.
            InterstitialManager.Instance.ShowReward("MenuPanel", null, SuccessOpen, null);
        }
    }

    void SuccessOpen()
    {
        Analytics.Menu_FreeCoins_Turn("true");
        PanelManager.Instance.OpenCooperativePanel(typeof(BonusPanel), PanelPosition.Last);
    }

    /// <summary>
    /// The nested loop with i == j runs the body once for each index below both list counts; with 4
    /// buttons and 3 locations only indices 0 to 2 are updated. Each button gets a progress fill of
    /// stars over maximum stars, a "star x/y" label, an active sign and animation only for the
    /// selected location, and an alert when a stage can be bought in an available location.
    /// </summary>
    private void LocationButtonInfoReview()
    {
        for (int i = 0; i < locationButtonsInfos.Count; i++)
        {
            for (int j = 0; j < GameInfoParser.instance.Locations.Count; j++)
            {
                if (i == j)
                {
                    if (locationButtonsInfos[i].progress != null)
                        locationButtonsInfos[i].progress.fillAmount = GameInfoParser.instance.GetStarProgressFromLocation(i) /
                            GameInfoParser.instance.GetMaxStarFromLocation(i);

                    if (locationButtonsInfos[i].locationSign != null)
                        locationButtonsInfos[i].locationSign.sprite = GameStats.GetSelectLocation() == i
                        ? GameInfoParser.instance.GetLocationActive(i)
                        : GameInfoParser.instance.GetLocationNotActive(i);

                    if (locationButtonsInfos[i].stateAnim != null)
                        locationButtonsInfos[i].stateAnim.SetBool("Active", GameStats.GetSelectLocation() == i);

                    if (locationButtonsInfos[i].textProgress != null)
                        locationButtonsInfos[i].textProgress.text = "star " + GameInfoParser.instance.
                            GetStarProgressFromLocation(i) + "/" + GameInfoParser.instance.GetMaxStarFromLocation(i);

                    if (locationButtonsInfos[i].alert != null)
                        locationButtonsInfos[i].alert.SetActive(GameInfoParser.instance.CanBoughtStage(i)
                            && GameInfoParser.instance.Locations[i].status == LocationStatus.Available);
                }
            }
        }
    }

    /// <summary>
    /// Redraws the selected location. Bars are destroyed before the status branch, so GameAvailable
    /// rebuilds them from empty and the other branches leave none.
    /// </summary>
    private void LocationInfoReview()
    {
        StartButtonText();

        //Проверка иконки локации
        if (locationInfo.icon != null)
            locationInfo.icon.sprite = GameInfoParser.instance.GetLocationIcon(GameStats.GetSelectLocation());

        if (starInformation != null)
            starInformation.text = "star " + GameInfoParser.instance.GetStar() + "/" +
                GameInfoParser.instance.GetMaxStar() + " <color=grey>" +
                Localizator.Instance.GetWord("Total").ToUpper() + "</color>";

        #region Цифровое табло про пройденные уровни

        if (locationInfo.stageInfoPool != null)
            locationInfo.stageInfoPool.DestroyAllBars();

        #endregion Цифровое табло про пройденные уровни

        #region Инфа про пол локации
        // Locations 2 and 3 are re-set on every review from the paid flag: Available when paid,
        // Vip otherwise, which needs at least four locations.
        if (GameInfoParser.instance.gameInfo.paid)
        {
            GameInfoParser.instance.Locations[2].status = LocationStatus.Available;
            GameInfoParser.instance.Locations[3].status = LocationStatus.Available;
        }
        else
        {
            GameInfoParser.instance.Locations[2].status = LocationStatus.Vip;
            GameInfoParser.instance.Locations[3].status = LocationStatus.Vip;
        }

        if (GameInfoParser.instance.Locations[GameStats.GetSelectLocation()].status == LocationStatus.Available)
        {
            GameAvailable();
        }
        else
        if (GameInfoParser.instance.Locations[GameStats.GetSelectLocation()].status == LocationStatus.NotAvailable)
        {
            GameNotAvailable();
        }
        else
        {
            if (GameStats.GetBoughtPurchase(GameStats.VipID) > 0)
            {
                GameAvailable();
            }
            else
            {
                GameVip();
            }
        }
        #endregion Инфа про пол локации

    }

    /// <summary>
    /// Shows the play buttons and hides the VIP sign and condition text. It adds one bar per
    /// mission and fills it with ShowInfoPanel(location, i), so five missions give five bars.
    /// </summary>
    void GameAvailable()
    {
        if (locationInfo.ButtonsContainer != null)
            locationInfo.ButtonsContainer.SetActive(true);

        if (locationInfo.freeRunButton != null)
            locationInfo.freeRunButton.SetActive(GameInfoParser.instance.Locations[GameStats.GetSelectLocation()].freeRunInfo.active);

        if (locationInfo.vipButton != null)
            locationInfo.vipButton.SetActive(GameStats.GetBoughtPurchase(GameStats.VipID) == 0);

        // With VIP bought, the buttons are centered; this is the only place the alignment is set.
        if (GameStats.GetBoughtPurchase(GameStats.VipID) > 0 && locationInfo.ButtonsContainer != null)
            if (locationInfo.ButtonsContainer.GetComponent<VerticalLayoutGroup>() != null)
                locationInfo.ButtonsContainer.GetComponent<VerticalLayoutGroup>()
                    .childAlignment = TextAnchor.MiddleCenter;

        if (locationInfo.alert != null)
            locationInfo.alert.SetActive(true);

        //Текст условия открытия
        if (locationInfo.stagesDiscription != null)
            locationInfo.stagesDiscription.text = string.Empty;

        //Надпись вип статуса на вывеске
        if (locationInfo.vipObject != null)
            locationInfo.vipObject.SetActive(false);

        if (locationInfo.alertPhrase != null)
            locationInfo.alertPhrase.text = Localizator.Instance.
                GetWord(GameInfoParser.instance.Locations[GameStats.GetSelectLocation()].key);

        //Наполнение локации сценами
        for (int i = 0; i < GameInfoParser.instance.Locations[GameStats.GetSelectLocation()].missionsInfo.Count; i++)
        {
            if (locationInfo.stageInfoPool != null)
            {
                locationInfo.stageInfoPool.CreateBar(0, modePrefab);
                locationInfo.stageInfoPool.ShowInfoPanel(GameStats.GetSelectLocation(), i);
            }
        }
    }

    /// <summary>
    /// Shows the location's not-available condition text, clears the bars, hides the play buttons,
    /// and sets the alert phrase from the "[parkour_soon]" key.
    /// </summary>
    void GameNotAvailable()
    {
        //Текст условия открытия
        if (locationInfo.stagesDiscription != null)
            locationInfo.stagesDiscription.text = Localizator.Instance.
              GetWord(GameInfoParser.instance.Locations[GameStats.GetSelectLocation()].discriptionNotAvailable);

        if (locationInfo.stageInfoPool != null)
            locationInfo.stageInfoPool.DestroyAllBars();

        //Предупреждение 
        if (locationInfo.ButtonsContainer != null)
            locationInfo.ButtonsContainer.SetActive(false);

        if (locationInfo.alert != null)
        {
            locationInfo.alert.SetActive(true);
        }

        if (locationInfo.alertPhrase != null)
            locationInfo.alertPhrase.text = Localizator.Instance.GetWord("[parkour_soon]");

        //Надпись вип статуса на вывеске
        if (locationInfo.vipObject != null)
            locationInfo.vipObject.SetActive(false);
    }

    /// <summary>
    /// Shows the VIP condition text, the VIP sign and the purchase button text for the current
    /// language. The price is shown only when the store is initialized and the offer settings
    /// enable showPrice; otherwise the price object is hidden.
    /// </summary>
    void GameVip()
    {
        //Текст условия открытия
        if (locationInfo.stagesDiscription != null)
            locationInfo.stagesDiscription.text = Localizator.Instance.
              GetWord(GameInfoParser.instance.Locations[GameStats.GetSelectLocation()].discriptionVip);

        if (locationInfo.stageInfoPool != null)
            locationInfo.stageInfoPool.DestroyAllBars();

        //Предупреждение 
        if (locationInfo.ButtonsContainer != null)
            locationInfo.ButtonsContainer.SetActive(false);

        if (locationInfo.alert != null)
        {
            locationInfo.alert.SetActive(true);
        }

        if (locationInfo.alertPhrase != null)
            locationInfo.alertPhrase.text = Localizator.Instance.
                GetWord(GameInfoParser.instance.Locations[GameStats.GetSelectLocation()].key);

        //Надпись вип статуса на вывеске
        if (locationInfo.vipObject != null)
            locationInfo.vipObject.SetActive(true);

        if (locationInfo.purchaseButtonText != null)
        {
            locationInfo.purchaseButtonText.text =
                GccParser.Instance.OfferMenuButtonText[Localizator.Instance.CurrentLanguage].ToUpper();
        }

        if (GenericSingletonClass<StoreManager>.Instance.isInitialized && GccParser.Instance.OfferMenuSettings.showPrice)
        {
            if (locationInfo.price != null)
            {
                locationInfo.price.text = GenericSingletonClass<StoreManager>.Instance.
                    purchasePrice(GameStats.VipID);
            }

            if (locationInfo.priceObj != null)
            {
                locationInfo.priceObj.SetActive(true);
            }
        }
        else
        {
            if (locationInfo.priceObj != null)
            {
                locationInfo.priceObj.SetActive(false);
            }
        }
    }

    #region Subscribe/Unsubscribe

    /// <summary>
    /// Uses the same index matching as LocationButtonInfoReview. Passing i through Sub gives each
    /// listener its own copy of the index, instead of every lambda sharing the loop variable.
    /// </summary>
    protected override void SubscribePanel()
    {
        //Пробежаться по листу кнопок локаций
        for (int i = 0; i < locationButtonsInfos.Count; i++)
        {
            for (int j = 0; j < GameInfoParser.instance.Locations.Count; j++)
            {
                if (i == j)
                {
                    Sub(i);
                }
            }
        }

        // Reward readiness re-runs ReviewInapp, and in-app updates re-run the whole ReviewPanel.
        InterstitialManager.RewardReadyEvent += ReviewInapp;
        InAppHandler.ReviewInformationInAppEvent += ReviewPanel;
    }

    void Sub(int val)
    {
        if (locationButtonsInfos[val].button != null)
            locationButtonsInfos[val].button.onClick.AddListener(() => { Select(val); });
    }

    /// <summary>
    /// Button cleanup is skipped when GameInfoParser.instance is null, but the two event handlers
    /// are still removed.
    /// </summary>
    protected override void UnsubscribePanel()
    {
        if (GameInfoParser.instance != null)
        {
            //Пробежаться по листу кнопок локаций
            for (int i = 0; i < locationButtonsInfos.Count; i++)
            {
                for (int j = 0; j < GameInfoParser.instance.Locations.Count; j++)
                {
                    if (i == j)
                    {
                        Unsub(i);
                    }
                }
            }
        }

        InterstitialManager.RewardReadyEvent -= ReviewInapp;
        InAppHandler.ReviewInformationInAppEvent -= ReviewPanel;
    }

    void Unsub(int val)
    {
        // RemoveAllListeners clears every listener on the button, not just the one added in Sub.
        if (locationButtonsInfos[val].button != null)
            locationButtonsInfos[val].button.onClick.RemoveAllListeners();
    }
    #endregion Subscribe/Unsubscribe
    /// <summary>
    /// Tapping a location other than the selected one changes the active location only if it is
    /// Available, or Vip with VIP bought, then redraws. Tapping the selected one opens the stage
    /// flow when allowed, starts the VIP purchase when locked behind VIP, and does nothing when the
    /// location is NotAvailable.
    /// </summary>
    void Select(int location)
    {
        if (GameStats.GetSelectLocation() != location)
        {
            if (GameInfoParser.instance.Locations[location].status == LocationStatus.Available)
            {
                GameStats.SetLocation(location);
            }
            else if (GameInfoParser.instance.Locations[location].status == LocationStatus.Vip)
            {
                if (GameStats.GetBoughtPurchase(GameStats.VipID) > 0)
                {
                    GameStats.SetLocation(location);
                }
            }

            // Selection moves even to a locked location, so the panel can show its lock details
            // while the active location stays unchanged.
            GameStats.SetSelectLocation(location);
            LocationButtonInfoReview();
            LocationInfoReview();
        }
        else
        {
            if (GameInfoParser.instance.Locations[location].status == LocationStatus.Available)
            {
                OpenStageScreen();
            }
            else if (GameInfoParser.instance.Locations[location].status == LocationStatus.Vip)
            {
                if (GameStats.GetBoughtPurchase(GameStats.VipID) > 0)
                {
                    OpenStageScreen();
                }
                else
                {
                    BuyClickFromDepo();
                }
            }
        }
    }

    #endregion OpenButtons

    /// <summary>
    /// Recomputes only the location button alerts, with the same index matching and condition as
    /// LocationButtonInfoReview.
    /// </summary>
    private void RespectReview()
    {
        for (int i = 0; i < locationButtonsInfos.Count; i++)
        {
            for (int j = 0; j < GameInfoParser.instance.Locations.Count; j++)
            {
                if (i == j)
                {
                    if (locationButtonsInfos[i].alert != null)
                        locationButtonsInfos[i].alert.SetActive(GameInfoParser.instance.CanBoughtStage(i)
                            && GameInfoParser.instance.Locations[i].status == LocationStatus.Available);
                }
            }
        }
    }

    /// <summary>
    /// Blocker stays visible until the tutorial is complete.
    /// </summary>
    private void DisableBlackBlocker()
    {
        if (GameStats.GetTutorialComplete())
        {
            blackBlocker.SetActive(false);
        }
        else
        {
            blackBlocker.SetActive(true);
        }
    }
}
