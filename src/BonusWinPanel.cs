/*
 * Shows the bonus payout from the two reel results stored in GameStats and credits it on collect.
 * ShowPanel re-enables the collect button and fills the display. Collect hides the button, adds
 * the reward to the stored respect, and after a real-time delay closes both the roulette and this
 * panel.
 */
using System.Collections;
using System.Collections.Generic;
using UIManager;
using UnityEngine;
using UnityEngine.UI;

public class BonusWinPanel : Panel
{
    [SerializeField] private Image respectSign;
    [SerializeField] private Image respectShining;

    [SerializeField] private Text respectValueText;
    [SerializeField] private Button collectButton;

    private int respectValue;

    [SerializeField] float closeDelay = 1.5f;

    protected override void SubscribePanel()
    {
        base.SubscribePanel();

        if (collectButton != null)
        {
            collectButton.onClick.AddListener(Collect);
        }
    }

    protected override void UnsubscribePanel()
    {
        base.UnsubscribePanel();

        if (collectButton != null)
        {
            collectButton.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// The reward is the upper value times the lower value, e.g. 5 and 3 give 15, shown as +15;
    /// both arguments must be non-null.
    /// </summary>
    void SetRespectValue(BonusUpSettings bonusUpSettings, BonusDownSettings bonusDownSettings)
    {
        respectValue = bonusUpSettings.value * bonusDownSettings.value;
        respectValueText.text = "+" + respectValue;
        respectSign.sprite = bonusUpSettings.sign;
        respectShining.sprite = bonusUpSettings.shining;

        respectSign.SetNativeSize();
        respectShining.SetNativeSize();
    }

    void Collect()
    {
        AudioManager.Instance.PlayTap();

        // Hiding the button stops a second press from crediting the reward twice during the close
        // delay.
        if (collectButton != null)
        {
            collectButton.gameObject.SetActive(false);
        }

        GameStats.SetRespect(GameStats.GetRespect() + respectValue);
        GameStats.RespectReview(respectValue);

        StartCoroutine(CloseDelay(closeDelay));
    }

    IEnumerator CloseDelay(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        CloseRouletteScreen();
    }


    public void CloseRouletteScreen()
    {
        PanelManager.Instance.ClosePanel(typeof(BonusPanel));
        PanelManager.Instance.ClosePanel(typeof(BonusWinPanel));
    }

    public override void ShowPanel()
    {
        base.ShowPanel();

        if (collectButton != null)
        {
            collectButton.gameObject.SetActive(true);
        }

        // Reads the selections the roulette coroutines stored, so this panel expects to open only
        // after both reels have stopped.
        SetRespectValue(GameStats.currentBonusUpSettings, GameStats.currentBonusDownSettings);


    }
}
