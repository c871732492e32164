/*
 * Shows a panel offering extra seconds in exchange for a rewarded ad. ShowPanel logs the open,
 * fills the offer text from the current level's timer settings and pauses the game by setting
 * Time.timeScale to 0. HidePanel puts back the saved time scale. The reward button starts a
 * rewarded ad, and on success the panel raises the add-time event and then closes through the same
 * Close path as the close button.
 */
using UnityEngine;
using UIManager;
using UnityEngine.UI;
using LocalizeSpace;

public class AddTimeSubPanel : SubPanel
{
    [SerializeField]
    private Button rewardButton;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Text addTimeText;

    /// <summary>
    /// Settings for the current mode, location, stage and level, fetched again on every ModeReview.
    /// </summary>
    LevelsInfo currentModeSettings;
    TimerSettings currentTimerSettings;

    /// <summary>
    /// Time scale saved in ShowPanel and written back in HidePanel.
    /// </summary>
    float currentTimeScale;

    protected override void SubscribePanel()
    {
        base.SubscribePanel();

        if (rewardButton != null)
        {
            rewardButton.onClick.AddListener(CallReward);
        }

        if (closeButton != null)
        {
            closeButton.onClick.AddListener(Close);
        }
    }

    protected override void UnsubscribePanel()
    {
        base.UnsubscribePanel();

        if (rewardButton != null)
        {
            // RemoveAllListeners clears every listener on the button, not only the one added in
            // SubscribePanel.
            rewardButton.onClick.RemoveAllListeners();
        }

        if (closeButton != null)
        {
            closeButton.onClick.RemoveAllListeners();
        }
    }

    void ModeReview()
    {
        currentModeSettings = GameInfoParser.instance.LevelInfo(GameStats.GetFreeRunMode(), GameStats.GetLocation(), GameStats.GetStage(GameStats.GetLocation()), GameStats.GetLevel(GameStats.GetLocation()));
        currentTimerSettings = currentModeSettings.timerSettings;

        string addTimeTextValue = Localizator.Instance.GetWord("AddXseconds");

        // The "#" in the localized template becomes the seconds value; for example, with
        // addTimeFromAddTimePanel = 10 each "#" is replaced by "10".
        addTimeTextValue = addTimeTextValue.Replace("#", currentTimerSettings.addTimeFromAddTimePanel + string.Empty);

        addTimeText.text = addTimeTextValue;
    }

    void Close()
    {
        AudioManager.Instance.PlayTap();

        Analytics.CloseAddTimePanel();

        PanelManager.Instance.ClosePanel(typeof(AddTimePanel));
    }

    public override void ShowPanel()
    {
        base.ShowPanel();

        Analytics.OpenAddTimePanel();

        ModeReview();

        // The scale is saved before it is zeroed so HidePanel can restore the earlier value, for
        // example 1.
        currentTimeScale = Time.timeScale;
        Time.timeScale = 0;
    }

    public override void HidePanel()
    {
        base.HidePanel();
        Time.timeScale = currentTimeScale;
    }

    void CallReward()
    {
        AudioManager.Instance.PlayTap();

        // Only the success callback is given; the other two callbacks are null.
        InterstitialManager.Instance.ShowReward("AddTimePanel", null, SuccessReward, null);
    }

    void SuccessReward()
    {
        // The event is raised before Close, so listeners act while this panel is still open.
        ModelManager.CallAddTimePanelEvent();
        Close();
    }
}
