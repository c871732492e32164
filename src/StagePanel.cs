/*
 * Renders the stage-selection screen for the location from GameStats.GetLocation(): a location
 * summary, two pools of mission bars, a left panel for the selected level, and play and reward
 * buttons. ReviewPanel rebuilds all of it. Between reviews, static events from LevelInfoPanel,
 * StageInfoPanel and InterstitialManager re-run only the left panel or the play buttons.
 * Selection, availability and purchase state come from GameStats, and level data comes from
 * GameInfoParser. Buttons lead to the menu, the shop, game loading, free-run loading, or a
 * rewarded ad that unlocks the selected level.
 */
using System.Collections;
using TypeReferences;
using UIManager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// References for the location summary; stageInfoPool is refilled with one bar per mission on each
/// review.
/// </summary>
[System.Serializable]
public class StagesPanelInfo
{
    public Text name;
    public Image icon;
    public Text stagesName;
    public Image stagesFillerStar;
    public StageInfoPool stageInfoPool;
    public GameObject playButton;
}

/// <summary>
/// References for the selected-level block; star objects show up to the level's earned count.
/// </summary>
[System.Serializable]
public class MissionPanelInfo
{
    public Text name;
    public Text discription;
    public Text condition;
    public GameObject[] star;
    public GameObject playButton;
}

/// <summary>
/// References for the locked-level block, whose reward button unlocks the level through a rewarded
/// ad.
/// </summary>
[System.Serializable]
public class LevelBlockPanelInfo
{
    public Text name;
    public Text discription;
    public GameObject rewardButton;
}

public class StagePanel : Panel
{
    [SerializeField]
    Text starInformation;

    [SerializeField]
    Animator locationAnimator;

    [SerializeField]
    Animator levelAnimator;

    [SerializeField]
    Animator lockedLevelAnimator;

    [SerializeField]
    StagesPanelInfo locationInfo;

    [SerializeField]
    MissionPanelInfo levelInfo;

    [SerializeField]
    LevelBlockPanelInfo levelBlockInfo;

    [SerializeField]
    GameObject modePrefab;

    [SerializeField]
    StageBigInfoPool stageBigInfoPool;

    [SerializeField]
    GameObject stagePredab;

    public override void ShowPanel()
    {
        base.ShowPanel();

        // A pending fullscreen offer is shown as soon as the panel opens, tagged with the source
        // string set just before.
        if (InterstitialManager.Instance.OfferReady)
        {
            GameStats.sourceFullScreenOffer = "ResultPanel";
            InterstitialManager.Instance.ShowInterstitial();
        }
    }

    public override void ReviewPanel()
    {
        base.ReviewPanel();

        // The total line puts the overall star count over the maximum, followed by the localized
        // word for "Total" upper-cased in grey.
        starInformation.text = "star " + GameInfoParser.instance.GetStar() + "/" + GameInfoParser.instance.GetMaxStar() + " <color=grey>" + LocalizeSpace.Localizator.Instance.GetWord("Total").ToUpper() + "</color>";

        // ReviewPlayButtons runs after ReviewLeftPanel on purpose, because it can hide the reward
        // button that ReviewLeftPanel has just shown by ad readiness.
        StageInfoReview();
        LocationInfoReview();
        ReviewLeftPanel();
        ReviewPlayButtons();
    }

    public override void EscapePanel()
    {
        base.EscapePanel();
        OpenMenuScreen();
    }

    protected override void SubscribePanel()
    {
        base.SubscribePanel();
        // The left panel re-renders on level-info changes, and the play buttons re-render on
        // stage-info changes and on reward readiness. UnsubscribePanel removes exactly these
        // handlers so the static events stop calling this panel.
        LevelInfoPanel.ReviewInformationEvent += ReviewLeftPanel;
        StageInfoPanel.ReviewInformationEvent += ReviewPlayButtons;
        InterstitialManager.RewardReadyEvent += ReviewPlayButtons;
    }

    protected override void UnsubscribePanel()
    {
        base.UnsubscribePanel();
        LevelInfoPanel.ReviewInformationEvent -= ReviewLeftPanel;
        StageInfoPanel.ReviewInformationEvent -= ReviewPlayButtons;
        InterstitialManager.RewardReadyEvent -= ReviewPlayButtons;
    }

    /// <summary>
    /// Екран меню
    /// </summary>
    public void OpenMenuScreen()
    {
        AudioManager.Instance.PlayTap();

        PanelManager.Instance.OpenPanel(typeof(MenuPanel), PanelPosition.Last);
    }

    /// <summary>
    /// Екран магазину
    /// </summary>
    public void OpenShopScreen()
    {
        // Paid games do nothing here. Otherwise an initialized store opens the shop on sub-panel 1
        // and starts buying the large gold pack at once, and an uninitialized store opens the
        // no-internet panel; Open_Shop is logged in both cases.
        if (!GameInfoParser.instance.gameInfo.paid)
        {
            AudioManager.Instance.PlayTap();
            Analytics.Menu_Shop();
            if (StoreManager.Instance.isInitialized)
            {
                ShopSuccess();
            }
            else
            {
                InternetFail();
            }
            Analytics.Open_Shop("StagePanel");
        }
    }

    void ShopSuccess()
    {
        GameStats.NumberOfShopSubPanel = 1;

        PanelManager.Instance.OpenCooperativePanel(typeof(ShopPanel), PanelPosition.Last);
        StoreManager.Instance.Buy(GameStats.large_gold_packID, "StagePanel");
    }

    void InternetFail()
    {
        PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), PanelPosition.Last);
    }

    void LocationInfoReview()
    {
        locationInfo.name.text = GameInfoParser.instance.GetLocationName(GameStats.GetLocation());
        locationInfo.icon.sprite = GameInfoParser.instance.GetLocationIcon(GameStats.GetLocation());
        // The fill is earned stars over maximum stars as a float; for example, 6 of 9 gives about
        // 0.67.
        locationInfo.stagesName.text = "star " + GameInfoParser.instance.GetStarFromLocation(GameStats.GetLocation()) + "/" + GameInfoParser.instance.GetMaxStarFromLocation(GameStats.GetLocation());
        locationInfo.stagesFillerStar.fillAmount = (float)GameInfoParser.instance.GetStarFromLocation(GameStats.GetLocation()) / GameInfoParser.instance.GetMaxStarFromLocation(GameStats.GetLocation());
        // Old bars are destroyed before one bar per mission is created and filled, in index order.
        locationInfo.stageInfoPool.DestroyAllBars();
        for (int i = 0; i < GameInfoParser.instance.Locations[GameStats.GetLocation()].missionsInfo.Count; i++)
        {
            locationInfo.stageInfoPool.CreateBar(0, modePrefab);
            locationInfo.stageInfoPool.ShowInfoPanel(GameStats.GetLocation(), i);
        }
    }

    void StageInfoReview()
    {
        stageBigInfoPool.DestroyAllBars();
        // Missions are added from last to first here, so this pool receives them in reverse of the
        // location list.
        for (int i = GameInfoParser.instance.Locations[GameStats.GetLocation()].missionsInfo.Count - 1; i >= 0; i--)
        {
            stageBigInfoPool.CreateBar(0, stagePredab);
            stageBigInfoPool.ShowInfoPanel(GameStats.GetLocation(), i);
        }
        // The static ReviewInfo runs 0.1 real seconds later, after the new bars exist.
        StartCoroutine(CallAction(StageBigInfoPool.ReviewInfo, 0.1f));
    }

    /// <summary>
    /// Uses realtime seconds, so the delay still passes when Time.timeScale is 0; a null action is
    /// skipped.
    /// </summary>
    IEnumerator CallAction(System.Action action, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        action?.Invoke();
    }

    /// <summary>
    /// Екран гри
    /// </summary>
    public void OpenGameScreen()
    {
        AudioManager.Instance.PlayTap();

        GameStats.inMenu = false;

        // tryGame is clamped first, so a stored value above the current game number counts as
        // equal.
        if (GameStats.tryGame > GameInfoParser.instance.CurrentNumberOfGame())
        {
            GameStats.tryGame = GameInfoParser.instance.CurrentNumberOfGame();
        }

        // When tryGame equals the current game number, an unbought character exists and
        // GetBoughtWithShowTryCharacter is false, the try-character panel opens in place of
        // loading. Otherwise free-run mode is cleared and the game loads.
        if ((GameStats.tryGame == GameInfoParser.instance.CurrentNumberOfGame()) && (GameInfoParser.instance.NextNotBoughtCharacter() > 0) && !GameStats.GetBoughtWithShowTryCharacter())
        {
            PanelManager.Instance.OpenCooperativePanel(typeof(TryCharacterPanel), PanelPosition.Last);
        }
        else
        {
            GameStats.SetFreeRunMode(false);

            PanelManager.Instance.OpenPanel(typeof(LoadingPanel), PanelPosition.Last);
        }
    }

    public void OpenFreeRunScreen()
    {
        AudioManager.Instance.PlayTap();

        // Free-run mode is set before loading, whereas OpenGameScreen clears it.
        GameStats.SetFreeRunMode(true);

        GameStats.inMenu = false;

        PanelManager.Instance.OpenPanel(typeof(LoadingPanel), PanelPosition.Last);
    }
    public void UnSelectLevel()
    {
        AudioManager.Instance.PlayTap();

        GameStats.SetIsSelectedLevel(GameStats.GetLocation(), false);

        LevelInfoPanel.ReviewInfo();
    }

    /// <summary>
    /// Exactly one animator ends active: the location view with no selection, the level view for an
    /// available selection, and the locked view otherwise; available=false with select=true
    /// activates only lockedLevelAnimator.
    /// </summary>
    public void SelectMission(bool available, bool select)
    {
        AudioManager.Instance.PlayTap();

        locationAnimator.SetBool("Active", !select);
        levelAnimator.SetBool("Active", available && select);
        lockedLevelAnimator.SetBool("Active", !available && select);
    }

    void ReviewLeftPanel()
    {
        int thisLocation = GameStats.GetLocation();
        // A selection counts only if GameInfoParser also reports the location as selectable.
        bool isSelectedLevel = GameStats.GetIsSelectedLevel(thisLocation) && GameInfoParser.instance.SelectableLocation(thisLocation);
        bool available = GameStats.GetAvailableLevel(GameStats.GetLocation(), GameStats.GetSelectStage(GameStats.GetLocation()), GameStats.GetSelectLevel(GameStats.GetLocation()));

        SelectMission(available, isSelectedLevel);

        levelInfo.name.text = GameInfoParser.instance.GetModeName(GameStats.GetLocation(), GameStats.GetSelectStage(GameStats.GetLocation()), GameStats.GetSelectLevel(GameStats.GetLocation())).ToUpper();
        levelInfo.discription.text = GameInfoParser.instance.GetModeDiscription(GameStats.GetLocation(), GameStats.GetSelectStage(GameStats.GetLocation()), GameStats.GetSelectLevel(GameStats.GetLocation()));

        for (int i = 0; i < levelInfo.star.Length; i++)
        {
            // Star i shows when i is below the earned count; with 2 stars, stars 0 and 1 show.
            levelInfo.star[i].SetActive(i < GameStats.GetStarForLevel(GameStats.GetLocation(), GameStats.GetSelectStage(GameStats.GetLocation()), GameStats.GetSelectLevel(GameStats.GetLocation())));
        }

        LevelsInfo info = GameInfoParser.instance.LevelInfo(GameStats.GetFreeRunMode(), GameStats.GetLocation(), GameStats.GetSelectStage(GameStats.GetLocation()), GameStats.GetSelectLevel(GameStats.GetLocation()));

        // Timer levels take priority over enemy levels when both are active; levels with neither
        // clear the condition text.
        if (info.timerSettings.active)
        {
            // The best time is the level time scaled by the three-star percentage; 120 seconds at
            // 0.5 gives 60 seconds, printed 01:00. Only the minute and second fields print, so
            // spans of an hour or more lose the hour.
            System.TimeSpan bestSpan = System.TimeSpan.FromSeconds(info.timerSettings.time * GameInfoParser.instance.StarPercent(3));
            string bestTime = string.Format("{0:D2}:{1:D2}", bestSpan.Minutes, bestSpan.Seconds);
            // A stored time of zero or less is displayed as --:--.
            if (GameStats.GetCurrentTimeFromLevel(GameStats.GetLocation(), GameStats.GetSelectStage(GameStats.GetLocation()), GameStats.GetSelectLevel(GameStats.GetLocation())) <= 0)
            {
                levelInfo.condition.text = LocalizeSpace.Localizator.Instance.GetWord("Best_time") + " <color=white><b>" + bestTime + "</b></color>\n" +
                LocalizeSpace.Localizator.Instance.GetWord("Current_time") + " <color=white><b>--:--</b></color>";
            }
            else
            {
                System.TimeSpan currentSpan = System.TimeSpan.FromSeconds(GameStats.GetCurrentTimeFromLevel(GameStats.GetLocation(), GameStats.GetSelectStage(GameStats.GetLocation()), GameStats.GetSelectLevel(GameStats.GetLocation())));
                string currentTime = string.Format("{0:D2}:{1:D2}", currentSpan.Minutes, currentSpan.Seconds);
                levelInfo.condition.text = LocalizeSpace.Localizator.Instance.GetWord("Best_time") + " <color=white><b>" + bestTime + "</b></color>\n" +
                LocalizeSpace.Localizator.Instance.GetWord("Current_time") + " <color=white><b>" + currentTime + "</b></color>";
            }
        }
        else if (info.enemySettings.active)
        {
            // The best difference is pointForWin times one minus the three-star percentage; 10
            // points at 0.5 gives 5.
            string bestDifference = (info.pointSettings.pointForWin * (1f - GameInfoParser.instance.StarPercent(3))).ToString();
            if (GameStats.GetCurrentDifferenceFromLevel(GameStats.GetLocation(), GameStats.GetSelectStage(GameStats.GetLocation()), GameStats.GetSelectLevel(GameStats.GetLocation())) <= 0)
            {
                levelInfo.condition.text = LocalizeSpace.Localizator.Instance.GetWord("Best_difference_in_checkpoint_find") + " <color=white><b>" + bestDifference + "</b></color>\n" +
                LocalizeSpace.Localizator.Instance.GetWord("Current_difference_in_checkpoint_find") + " <color=white><b>-</b></color>";
            }
            else
            {
                string currentDifference = (GameStats.GetCurrentDifferenceFromLevel(GameStats.GetLocation(), GameStats.GetSelectStage(GameStats.GetLocation()), GameStats.GetSelectLevel(GameStats.GetLocation()))).ToString();
                levelInfo.condition.text = LocalizeSpace.Localizator.Instance.GetWord("Best_difference_in_checkpoint_find") + " <color=white><b>" + bestDifference + "</b></color>\n" +
                LocalizeSpace.Localizator.Instance.GetWord("Current_difference_in_checkpoint_find") + " <color=white><b>" + currentDifference + "</b></color>";
            }
        }
        else
        {
            levelInfo.condition.text = string.Empty;
        }

        levelBlockInfo.name.text = GameInfoParser.instance.GetModeName(GameStats.GetLocation(), GameStats.GetSelectStage(GameStats.GetLocation()), GameStats.GetSelectLevel(GameStats.GetLocation())).ToUpper();
        levelBlockInfo.discription.text = GameInfoParser.instance.GetModeDiscription(GameStats.GetLocation(), GameStats.GetSelectStage(GameStats.GetLocation()), GameStats.GetSelectLevel(GameStats.GetLocation()));
        levelBlockInfo.rewardButton.SetActive(InterstitialManager.Instance.IsRewardReady);
    }

    void ReviewPlayButtons()
    {
        int thisLocation = GameStats.GetLocation();
        bool stageBought = false;

        // Play buttons appear if any stage of the current location is bought, and the loop stops
        // at the first one found; with no missions they stay hidden.
        int missionCount = GameInfoParser.instance.Locations[thisLocation].missionsInfo.Count;
        for (int i = 0; i < missionCount; i++)
        {
            if (GameStats.GetBoughtStage(thisLocation, i))
            {
                stageBought = true;
                break;
            }
        }

        if (stageBought)
        {
            ShowPlayButton();
        }
        else
        {
            HidePlayButton();
        }
    }

    void ShowPlayButton()
    {
        locationInfo.playButton.SetActive(true);
        levelInfo.playButton.SetActive(true);
        // Even with a bought stage, the reward button still needs a ready rewarded ad.
        levelBlockInfo.rewardButton.SetActive(InterstitialManager.Instance.IsRewardReady);
    }

    void HidePlayButton()
    {
        locationInfo.playButton.SetActive(false);
        levelInfo.playButton.SetActive(false);
        levelBlockInfo.rewardButton.SetActive(false);
    }

    public void CallReward()
    {
        AudioManager.Instance.PlayTap();

        Debug.Log("CallReward");

        // Only a success callback is passed; the other two callback slots are null.
        InterstitialManager.Instance.ShowReward("StagePanel", null, SuccessReward, null);
    }

    void SuccessReward()
    {
        // Marks the selected level available, makes it the current stage and level, and flags it
        // selected, then refreshes three static info views so the unlock shows at once.
        int currentLocation = GameStats.GetLocation();
        int currentStage = GameStats.GetSelectStage(currentLocation);
        int currentLevel = GameStats.GetSelectLevel(currentLocation);
        GameStats.SetAvailableLevel(currentLocation, currentStage, currentLevel, true);
        GameStats.SetStage(currentLocation, currentStage);
        GameStats.SetLevel(currentLocation, currentLevel);
        GameStats.SetIsSelectedLevel(currentLocation, true);

        LevelInfoPanel.ReviewInfo();
        LevelInfoPool.ReviewInfo();
        StageBigInfoPool.ReviewInfo();
    }
}
