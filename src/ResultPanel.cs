/*
 * End-of-level result screen. ShowPanel snapshots the current location, stage and level from
 * GameStats and branches on the parser's stored win flag into Win or Lose. These set up buttons,
 * stars, music and alerts, grant respect and experience, unlock what comes next and start count-up
 * animations. The menu, next and restart buttons adjust the GameStats selection and inMenu, then
 * close this panel and open LoadingPanel; if an interstitial is ready they only show it instead.
 * Rewarded-ad handlers grant addRespectValue and addExpValue a second time, and HidePanel zeroes
 * both and clears the parser's win and star state.
 */
using System.Collections;
using System.Collections.Generic;
using TypeReferences;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Scene references for the reward area. XPbonus and Respectbonus receive the "+N" count-up text,
/// and the two buttons are toggled by reward availability and VIP ownership.
/// </summary>
[System.Serializable]
public class ResultCountPanel
{
    [SerializeField] public Text XPbonus;
    [SerializeField] public Text Respectbonus;
    [SerializeField] public GameObject doubleRewardButton;
    [SerializeField] public GameObject vipButton;
}
public class ResultPanel : UIManager.Panel
{
    [SerializeField] private MusicID winMusic;
    [SerializeField] private MusicID loseMusic;
    [SerializeField] private ResultCommonPanel resultCommonPanel;
    [SerializeField] private ResultCountPanel doublePanel;
    [SerializeField] private NewLevelPanel newLevelPanel;
    /// <summary>
    /// Amounts granted by the latest Win or Lose. The rewarded-ad callbacks add them again, so they
    /// must be set before any reward callback runs. HidePanel resets them to 0.
    /// </summary>
    private int addRespectValue;
    private int addExpValue;
    /// <summary>
    /// Snapshot of the level just played, taken in ShowPanel. TestChoice can move the GameStats
    /// selection forward, but analytics and the inMenu check still read these fields.
    /// </summary>
    private int currentLocation;
    private int currentStage;
    private int currentLevel;
    public void Close()
	{
        AudioManager.Instance.PlayTap();
        UIManager.PanelManager.Instance.ClosePanel(typeof(ResultPanel)); 
    }
    protected override void SubscribePanel()
    {
        base.SubscribePanel();
        // Lets a VIP purchase reported while the panel is open hide the VIP button immediately;
        // the handler is removed again in UnsubscribePanel.
        InAppHandler.ReviewInformationInAppEvent += DisableObject;
    }
    protected override void UnsubscribePanel()
    {
        base.UnsubscribePanel();
        InAppHandler.ReviewInformationInAppEvent -= DisableObject;
    }
    public override void ShowPanel()
    {
        // Runs before the rest of setup, so a VIP already bought is hidden before the panel
        // appears.
        DisableObject();
        base.ShowPanel();
        RespectReview();
        currentLocation = GameStats.GetLocation();
        currentStage = GameStats.GetStage(currentLocation);
        currentLevel = GameStats.GetLevel(currentLocation);
        // Picks the icon for the selected character's selected skin, and SetNativeSize resizes the
        // Image to that sprite's pixel size.
        newLevelPanel.character.sprite = GameInfoParser.instance.GetSkinIcon((Characters)GameStats.GetCharacter(), (Skins)GameStats.GetSkin(GameStats.GetCharacter()));
        newLevelPanel.character.SetNativeSize();
        // Win flag and star count are read from the parser, which HidePanel clears, so each result
        // needs them set again before the next ShowPanel.
        if (GameInfoParser.instance.GetCurrentWin())
        {
            Win(GameInfoParser.instance.GetCurrentStar());
        }
        else
        {
            Lose();
        }
    }
    /// <summary>
    /// Waits in real time, so it still fires when Time.timeScale is 0; a null action is skipped.
    /// </summary>
    IEnumerator CallAction(System.Action action, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        if (action != null)
        {
            action();
        }
    }
    public override void HidePanel()
    {
        base.HidePanel();
        addRespectValue = 0;
        addExpValue = 0;
        // Guarded because the parser instance can be null here. Clearing win and stars means a
        // later ShowPanel reads a loss with zero stars unless they are set again.
        if(GameInfoParser.instance != null)
        {
            GameInfoParser.instance.SetCurrentWin(false);
            GameInfoParser.instance.SetCurrentStar(0);
        }
    }
    public override void EscapePanel()
    {
        base.EscapePanel();
        // Escape behaves exactly like the menu button, including showing a ready interstitial
        // instead of leaving.
        OpenMenuScreen();
    }
    private void RespectReview()
    {
        // Both alerts are set from the same check; Win and Lose then force the alert of the other
        // outcome off.
        resultCommonPanel.loseAlert.SetActive(GameInfoParser.instance.CanBoughtSkinOrCharacter());
        resultCommonPanel.winAlert.SetActive(GameInfoParser.instance.CanBoughtSkinOrCharacter());
    }
    /// <summary>
    /// Moves the selection to the next level in the stage. From the last level it moves to the
    /// first level of the next stage, and from the last stage to the first stage of the next
    /// location. Each of these needs that level to be available, and the stage moves also need
    /// enough stars for the stage price. Otherwise the selection is left unchanged. Example: with 5
    /// levels, currentLevel 4 fails the first test (4 &lt; 4), so the stage branch runs.
    /// </summary>
    private void TestChoice()
    {
        if (currentLevel < GameInfoParser.instance.Locations[currentLocation].missionsInfo[currentStage].levelsInfo.Count - 1)
        {
            if (GameStats.GetAvailableLevel(currentLocation, currentStage, currentLevel + 1) == true)
            {
                GameStats.SetSelectLevel(currentLocation, currentLevel + 1);
                GameStats.SetLevel(currentLocation, currentLevel + 1);
            }
        }
        else if (currentStage < GameInfoParser.instance.Locations[currentLocation].missionsInfo.Count - 1)
        {
            if (GameInfoParser.instance.GetStageStarPrice(currentLocation, currentStage + 1) <= GameInfoParser.instance.GetStar() && GameStats.GetAvailableLevel(currentLocation, currentStage + 1, 0) == true)
            {
                GameStats.SetSelectLevel(currentLocation, 0);
                GameStats.SetLevel(currentLocation, 0);
                GameStats.SetSelectStage(currentLocation, currentStage + 1);
                GameStats.SetStage(currentLocation, currentStage + 1);
            }
        }
        else
        {
            // The next location's level and stage are set before SetLocation switches to it.
            if (currentLocation < GameInfoParser.instance.Locations.Count - 1 && GameInfoParser.instance.GetStageStarPrice(currentLocation + 1, 0) <= GameInfoParser.instance.GetStar() && GameStats.GetAvailableLevel(currentLocation + 1, 0, 0) == true)
            {
                GameStats.SetSelectLevel(currentLocation + 1, 0);
                GameStats.SetSelectStage(currentLocation + 1, 0);
                GameStats.SetLevel(currentLocation + 1, 0);
                GameStats.SetStage(currentLocation + 1, 0);
                GameStats.SetLocation(currentLocation + 1);
            }
        }
    }
    private void Menu()
    {
        TestChoice();
        // Location 0, stage 0, level 0 is reported as the tutorial; every other level uses the
        // level-end event.
        if (currentLocation == 0 && currentStage == 0 && currentLevel == 0)
        {
            Analytics.TutorialEndButton("menu");
        }
        else
        {
            Analytics.Level_End_Button("menu");
        }
        GameStats.inMenu = true;
    }
    private void NextLevel()
    {
        TestChoice();
        if (currentLocation == 0 && currentStage == 0 && currentLevel == 0)
        {
            Analytics.TutorialEndButton("next_level");
        }
        else
        {
            Analytics.Level_End_Button("next_level");
        }
        // inMenu is true only when the finished level was the last one in its stage. With 5
        // levels, finishing level 4 gives true, so the player returns to the menu instead of
        // loading the next stage directly.
        GameStats.inMenu = currentLevel == GameInfoParser.instance.Locations[currentLocation].missionsInfo[currentStage].levelsInfo.Count - 1;
    }
    private void RestartLevel()
    {
        if (currentLocation == 0 && currentStage == 0 && currentLevel == 0)
        {
            Analytics.TutorialEndButton("restart");
        }
        else
        {
            Analytics.Level_End_Button("restart");
        }
        GameStats.inMenu = false;
    }
    /// <summary>
    /// Restores normal time and closes this panel before opening LoadingPanel on top.
    /// </summary>
    private void LoadLevel()
    {
        Time.timeScale = 1f;
        Close();
        UIManager.PanelManager.Instance.OpenPanel(typeof(LoadingPanel), UIManager.PanelPosition.Last);
    }
    public void OpenMenuScreen()
    {
        AudioManager.Instance.PlayTap();
        // When an interstitial is ready, only the ad is shown. Menu and LoadLevel do not run on
        // this press, so the selection and scene stay as they are.
        if (!InterstitialManager.Instance.OfferReady)
        {
            GameStats.tryCharacterActive = false;
            Menu();
            LoadLevel();
        }
        else
        {
            GameStats.sourceFullScreenOffer = "ResultPanel";
            InterstitialManager.Instance.ShowInterstitial();
        }
    }
    public void ResumeGame()
    {
        AudioManager.Instance.PlayTap();
        // TryCharacterPanel is offered when tryGame equals CurrentNumberOfGame, a character not
        // yet bought exists (positive index) and the flag from GetBoughtWithShowTryCharacter is
        // not set. NextLevel has already advanced the selection, but no level is loaded in this
        // branch.
        if (GameStats.tryGame == GameInfoParser.instance.CurrentNumberOfGame() && GameInfoParser.instance.NextNotBoughtCharacter() > 0 && !(GameStats.GetBoughtWithShowTryCharacter()))
	    {
            NextLevel();
            UIManager.PanelManager.Instance.OpenCooperativePanel(typeof(TryCharacterPanel), UIManager.PanelPosition.Last);
        }
        else if (!InterstitialManager.Instance.OfferReady)
		{
            NextLevel();
            GameStats.tryCharacterActive = false;
            LoadLevel();
        }
        else
        {
            GameStats.sourceFullScreenOffer = "ResultPanel";
            InterstitialManager.Instance.ShowInterstitial();
        }
    }
    public void RestartGame()
    {
        AudioManager.Instance.PlayTap();
        if (!InterstitialManager.Instance.OfferReady)
		{
            GameStats.tryCharacterActive = false;
            RestartLevel();
            LoadLevel();
        }
        else
        {
            GameStats.sourceFullScreenOffer = "ResultPanel";
            InterstitialManager.Instance.ShowInterstitial();
        }
    }
    public void OpenSettingsScreen()
    {
        AudioManager.Instance.PlayTap();
        UIManager.PanelManager.Instance.OpenCooperativePanel(typeof(OptionsPanel), UIManager.PanelPosition.Last);
    }
    /// <summary>
    /// After the real-time delay, sets the "Active" bool on each button's Animator. Null entries
    /// and buttons without an Animator are skipped through UnityEngine.Object's bool conversion.
    /// </summary>
    IEnumerator DelayToChangeStateButtons(GameObject[] buttons, bool state, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        for (int i = 0; i < buttons.Length; i++)
        {
            if(buttons[i] != null&& buttons[i].GetComponent<Animator>() != false)
            {
                buttons[i].GetComponent<Animator>().SetBool("Active", state);
            }
        }
    }
    private void Win(int star)
    {
        if (AudioManager.Instance)
        {
            AudioManager.Instance.ApplySnapShot(winMusic);
        }
        // Stored stars only ever increase, so replaying a level with fewer stars keeps the best
        // result.
        if(GameStats.GetStarForLevel(currentLocation, currentStage, currentLevel) < star)
        {
            GameStats.SetStarForLevel(currentLocation, currentStage, currentLevel, star);
        }
        resultCommonPanel.resultName.text = LocalizeSpace.Localizator.Instance.GetWord("Completed");
        resultCommonPanel.resultName.color = resultCommonPanel.winColor;
        for (int i = 0; i < resultCommonPanel.winButton.Length; i++)
        {
            resultCommonPanel.winButton[i].SetActive(true);
        }
        // The win buttons are activated at once, but their Animator "Active" state switches on
        // only after 2 real seconds.
        StartCoroutine(DelayToChangeStateButtons(resultCommonPanel.winButton, true, 2f));
        resultCommonPanel.winAlert.SetActive(GameInfoParser.instance.CanBoughtSkinOrCharacter());
        for (int i = 0; i < resultCommonPanel.loseButton.Length; i++)
        {
            resultCommonPanel.loseButton[i].SetActive(false);
        }
        resultCommonPanel.loseAlert.SetActive(false);
        if (doublePanel.doubleRewardButton)
        {
            if (!GameInfoParser.instance.gameInfo.paid)
            {
                doublePanel.doubleRewardButton.SetActive(InterstitialManager.Instance.IsRewardReady);
            }
            else
            {
                doublePanel.doubleRewardButton.SetActive(false);
            }
        }
        for (int i = 0; i < resultCommonPanel.starObj.Length; i++)
        {
            resultCommonPanel.starObj[i].SetActive(false);
        }
        if (star > 0)
        {
            // Lights the first min(length, star) star objects; with 3 star objects and star 5, all
            // 3 are lit.
            for (int j = 0; j < Mathf.Min(resultCommonPanel.starObj.Length, star); j++)
            {
                resultCommonPanel.starObj[j].SetActive(true);
            }
        }
        // Respect for this mode and star count is added at once and reported; the text then counts
        // up from 0 to it.
        addRespectValue = GameInfoParser.instance.GetModeRespect(currentLocation, currentStage, currentLevel, star);
        GameStats.SetRespect(GameStats.GetRespect() + addRespectValue);
        GameStats.RespectReview(addRespectValue);
        StartCoroutine(bonusEffect(doublePanel.Respectbonus, 0, addRespectValue, 0.01f));
        // NewLevelAnimation must run before the experience is stored, because it reads the
        // pre-gain experience as the start of the animation.
        addExpValue = GameInfoParser.instance.GainExperience(GameStats.GetProfileLevel());
        NewLevelAnimation();
        GameStats.SetProfileExp(GameStats.GetProfileExp() + addExpValue);
        // At most one level is gained per call. Example: experience 80, total 100, gain 50 gives
        // 130 ≥ 100, so experience becomes 30, the level rises by 1 and one skill point is added.
        if (GameStats.GetProfileExp() >= GameInfoParser.instance.TotalExperience(GameStats.GetProfileLevel()))
        {
            GameStats.SetProfileExp(GameStats.GetProfileExp() - GameInfoParser.instance.TotalExperience(GameStats.GetProfileLevel()));
            GameStats.SetProfileLevel(GameStats.GetProfileLevel() + 1);
            GameStats.SetSkillPoint(GameStats.GetSkillPoint() + 1);
        }
        StartCoroutine(bonusEffect(doublePanel.XPbonus, 0, addExpValue, 0.01f));
        // Unlocks the next level in the stage. From the last level it unlocks the next stage if
        // the stars cover its price, marking that stage bought, and from the last stage it unlocks
        // the next location's first stage under the same rule.
        if (currentLevel < GameInfoParser.instance.Locations[currentLocation].missionsInfo[currentStage].levelsInfo.Count - 1)
        {
            GameStats.SetAvailableLevel(currentLocation, currentStage, currentLevel + 1, true);
        }
        else if (currentStage < GameInfoParser.instance.Locations[currentLocation].missionsInfo.Count - 1)
		{
            if (GameInfoParser.instance.GetStageStarPrice(currentLocation, currentStage + 1) <= GameInfoParser.instance.GetStar())
            {
                GameStats.SetBoughtStage(currentLocation, currentStage + 1, true);
                GameStats.SetAvailableLevel(currentLocation, currentStage + 1, 0, true);
            }
        }
        else if (currentLocation < GameInfoParser.instance.Locations.Count - 1 && GameInfoParser.instance.GetStageStarPrice(currentLocation + 1, 0) <= GameInfoParser.instance.GetStar())
        {
            GameStats.SetBoughtStage(currentLocation + 1, 0, true);
            GameStats.SetAvailableLevel(currentLocation + 1, 0, 0, true);
        }
        // tryGame is clamped at CurrentNumberOfGame()+1; with a count of 3 it stops at 4.
        // CallBoughtCharacter tests the value against that count right after.
        GameStats.tryGame = Mathf.Clamp(GameStats.tryGame + 1, 0, GameInfoParser.instance.CurrentNumberOfGame() + 1);
        CallBoughtCharacter();
    }
    private void CallBoughtCharacter()
    {
        // Fires only once tryGame exceeds CurrentNumberOfGame, whereas ResumeGame tests for
        // equality with it.
        if (GameStats.tryGame > GameInfoParser.instance.CurrentNumberOfGame() && GameInfoParser.instance.NextNotBoughtCharacter() > 0 && !(GameStats.GetBoughtWithShowTryCharacter()))
        {
            UIManager.PanelManager.Instance.OpenCooperativePanel(typeof(TryCharacterPanel), UIManager.PanelPosition.Last);
        }
    }
    private void Lose()
    {
        if (AudioManager.Instance)
        { 
            AudioManager.Instance.ApplySnapShot(loseMusic); 
        }
        resultCommonPanel.resultName.text = LocalizeSpace.Localizator.Instance.GetWord("Failed");
        resultCommonPanel.resultName.color = resultCommonPanel.loseColor;
        for (int i = 0; i < resultCommonPanel.winButton.Length; i++)
        {
            resultCommonPanel.winButton[i].SetActive(false);
        }
        resultCommonPanel.winAlert.SetActive(false);
        for (int i = 0; i < resultCommonPanel.loseButton.Length; i++)
        {
            resultCommonPanel.loseButton[i].SetActive(true);
        }
        StartCoroutine(DelayToChangeStateButtons(resultCommonPanel.loseButton, true, 2f));
        resultCommonPanel.loseAlert.SetActive(GameInfoParser.instance.CanBoughtSkinOrCharacter());
        if (doublePanel.doubleRewardButton)
        {
            if (!GameInfoParser.instance.gameInfo.paid)
            {
                doublePanel.doubleRewardButton.SetActive(InterstitialManager.Instance.IsRewardReady);
            }
            else
            {
                doublePanel.doubleRewardButton.SetActive(false);
            }
        }
        // A loss grants no respect, so the text is set directly instead of animated.
        doublePanel.Respectbonus.text = "0";
        for (int i = 0; i < resultCommonPanel.starObj.Length; i++)
        {
            resultCommonPanel.starObj[i].SetActive(false);
        }
        // A loss gives half the experience, rounded; a gain of 30 becomes 15.
        addExpValue = Mathf.RoundToInt(GameInfoParser.instance.GainExperience(GameStats.GetProfileLevel())/2f);
        NewLevelAnimation();
        GameStats.SetProfileExp(GameStats.GetProfileExp() + addExpValue);
        if (GameStats.GetProfileExp() >= GameInfoParser.instance.TotalExperience(GameStats.GetProfileLevel()))
        {
            GameStats.SetProfileExp(GameStats.GetProfileExp() - GameInfoParser.instance.TotalExperience(GameStats.GetProfileLevel()));
            GameStats.SetProfileLevel(GameStats.GetProfileLevel() + 1);
            GameStats.SetSkillPoint(GameStats.GetSkillPoint() + 1);
        }
        StartCoroutine(bonusEffect(doublePanel.XPbonus, 0, addExpValue, 0.01f));
        GameStats.tryGame = Mathf.Clamp(GameStats.tryGame + 1, 0, GameInfoParser.instance.CurrentNumberOfGame() + 1);
    }
    /// <summary>
    /// Runs round(1/frequency)+1 steps, which is 101 for 0.01, waiting frequency real seconds
    /// between steps, so it takes about one second. Step i shows start +
    /// i·(finish−start)·frequency, rounded. For 0 to 50, step 50 shows "+25" and step 100 shows
    /// "+50".
    /// </summary>
    IEnumerator bonusEffect(Text text, float startValue, float finishValue, float frequency)
    {
        for (int i = 0; i < Mathf.RoundToInt(1 / frequency) + 1; i++)
        {
            text.text = "+" + (Mathf.RoundToInt(startValue + i * (finishValue - startValue) * frequency));
            yield return new WaitForSecondsRealtime(frequency);
        }
        yield return null;
    }
    /// <summary>
    /// Shows a rewarded ad directly, without the internet check; SuccessExpReward runs on success,
    /// and the two CloseReward callbacks hide the double-reward button.
    /// </summary>
    public void CallExpReward()
    {
        InterstitialManager.Instance.ShowReward("ResultPanel", CloseReward, SuccessExpReward, CloseReward);
    }
    /// <summary>
    /// Opens WaitingPanel and checks the connection first. On success the ad is shown; on failure
    /// InternetFail closes WaitingPanel and opens NoInternetPanel.
    /// </summary>
    public void CallReward()
	{
        AudioManager.Instance.PlayTap();
        UIManager.PanelManager.Instance.OpenCooperativePanel(typeof(WaitingPanel), UIManager.PanelPosition.Last);
        InternetManager.Instance.InternetRequest(SuccessToShowReward, InternetFail);
    }
    private void SuccessToShowReward()
	{
        UIManager.PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        InterstitialManager.Instance.ShowReward("ResultPanel", CloseReward, SuccessReward, CloseReward);
    }
    /// <summary>
    /// Animates the experience bar from the current stored experience, before the gain is added.
    /// When the gain reaches the level total, it triggers the level-up animation, plays the sound
    /// and tweens twice: up to full after 1 s, then from 0 to the leftover at the next level after
    /// 2 s. Example: 80 + 50 with total 100 tweens 80→100, then 0→30. Otherwise it tweens from
    /// value to value + gain within the same level.
    /// </summary>
    private void NewLevelAnimation()
	{
        int value = GameStats.GetProfileExp();
        int startValue = GameStats.GetProfileExp();
        int level = GameStats.GetProfileLevel();
        if (value + addExpValue >= GameInfoParser.instance.TotalExperience(level))
        {
            startValue = (value + addExpValue - GameInfoParser.instance.TotalExperience(level));
            newLevelPanel.anim.SetTrigger("Active");
            ChangeProgress((float)value / GameInfoParser.instance.TotalExperience(level));
            ChangeExp(new Vector2(value, GameInfoParser.instance.TotalExperience(level)));
            AudioManager.Instance.PlayLvlUp();
            ChangeLevel(level);
            ChangeValue(level, level + 1, value, GameInfoParser.instance.TotalExperience(level), GameInfoParser.instance.TotalExperience(level), 1, 1);
            ChangeValue(level + 1, level + 1, 0, startValue, GameInfoParser.instance.TotalExperience(level + 1), 1, 2);
        }
        else
        {
            startValue = value + addExpValue;
            ChangeValue(level, level, value, startValue, GameInfoParser.instance.TotalExperience(level), 1, 1);
        }
    }
    private void SuccessReward()
    {
        // A zero delay switches both button sets' Animators to active at once, then both rewards
        // are doubled.
        StartCoroutine(DelayToChangeStateButtons(resultCommonPanel.winButton, true, 0f));
        StartCoroutine(DelayToChangeStateButtons(resultCommonPanel.loseButton, true, 0f));
        SuccessExpReward();
        SuccessRespectReward();
    }
    private void SuccessExpReward()
    {
        NewLevelAnimation();
        GameStats.SetProfileExp(GameStats.GetProfileExp() + addExpValue);
        if (GameStats.GetProfileExp() >= GameInfoParser.instance.TotalExperience(GameStats.GetProfileLevel()))
        {
            GameStats.SetProfileExp(GameStats.GetProfileExp() - GameInfoParser.instance.TotalExperience(GameStats.GetProfileLevel()));
            GameStats.SetProfileLevel(GameStats.GetProfileLevel() + 1);
            GameStats.SetSkillPoint(GameStats.GetSkillPoint() + 1);
        }
        // Experience is added again, and the text counts from the single to the doubled amount,
        // for example "+40" up to "+80".
        StartCoroutine(bonusEffect(doublePanel.XPbonus, addExpValue, 2 * addExpValue, 0.01f));
        CloseReward();
    }
    /// <summary>
    /// Hides the double-reward button so a reward cannot be claimed twice from this screen.
    /// </summary>
    private void CloseReward()
    {
        if (doublePanel.doubleRewardButton)
        {
            doublePanel.doubleRewardButton.SetActive(false);
        }
    }
    public void CallRespectReward()
    {
        AudioManager.Instance.PlayTap();
        InterstitialManager.Instance.ShowReward("ResultPanel", CloseReward, SuccessRespectReward, CloseReward);
    }
    private void SuccessRespectReward()
    {
        GameStats.SetRespect(GameStats.GetRespect() + addRespectValue);
        GameStats.RespectReview(addRespectValue);
        StartCoroutine(bonusEffect(doublePanel.Respectbonus, addRespectValue, 2 * addRespectValue, 0.01f));
        CloseReward();
    }
    private void ChangeValue(int lastLevel, int newLevel, int currentExp, int newExp, int maxExp, float time, float delay)
    {
        // Starts three tweens with the same duration and delay: the bar fraction, the
        // "current/max" text and the level label, all on this GameObject.
        LeanTween.value(gameObject, ChangeProgress, (float)currentExp / maxExp, ((float)newExp / maxExp), time).setDelay(delay);
        LeanTween.value(gameObject, ChangeExp, new Vector2(currentExp, maxExp), new Vector2(newExp, maxExp), time).setDelay(delay);
        LeanTween.value(gameObject, ChangeLevel, lastLevel, newLevel, time).setDelay(delay);
    }
    private void ChangeProgress(float value)
    {
        newLevelPanel.progress.value = value;
    }
    private void ChangeExp(Vector2 value)
    {
        // The current experience is rounded, while the maximum is shown as the raw float value.
        newLevelPanel.expValue.text = Mathf.RoundToInt(value.x) + "/" + (value.y);
    }
    private void ChangeLevel(float value)
    {
        // Flooring keeps the label at the old level until the tween reaches the new one.
        newLevelPanel.levelValue.text = Mathf.FloorToInt(value) + "";
    }
    public void OpenShopScreen()
    {
        // Unpaid games only. Open_Shop is logged after either branch, even when NoInternetPanel
        // opens instead of the shop.
        if (!GameInfoParser.instance.gameInfo.paid)
        {
            AudioManager.Instance.PlayTap();
            if (StoreManager.Instance.isInitialized)
            {
                ShopSuccess();
            }
            else
            {
                InternetFail();
            }
            Analytics.Open_Shop("ResultPanel");
        }
    }
    private void ShopSuccess()
    {
        GameStats.NumberOfShopSubPanel = 1;
        UIManager.PanelManager.Instance.OpenCooperativePanel(typeof(ShopPanel), UIManager.PanelPosition.Last);
    }
    private void InternetFail()
    {
        // Also reached from CallReward's internet check, so the WaitingPanel it opened is closed
        // before NoInternetPanel appears.
        UIManager.PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
        UIManager.PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), UIManager.PanelPosition.Last);
    }
    /// <summary>
    /// Checks the connection before buying VIP; on failure the same NoInternetPanel path is used.
    /// </summary>
    public void BuyClick()
    {
        InternetManager.Instance.InternetRequest(CallPurchase, InternetFail);
    }

    private void CallPurchase()
    {
        Analytics.Menu_Offer();
        StoreManager.Instance.Buy(GameStats.VipID, "Game");
    }
    /// <summary>
    /// Hides the VIP button once a VipID purchase is recorded; nothing here shows it again.
    /// </summary>
    private void DisableObject()
    {
        if (GameStats.GetBoughtPurchase(GameStats.VipID) > 0)
        {
            doublePanel.vipButton.SetActive(false);
        }
    }
}
