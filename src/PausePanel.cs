/*
 * In-game pause panel. On show it may play a ready interstitial and fills the mode name,
 * description and icon, using fixed localized text in free run and the current location, stage and
 * level otherwise. Menu and restart both set GameStats.inMenu, clear or keep try-character state,
 * and then go through LoadLevel, which restores time, closes this panel and opens LoadingPanel.
 * Every close resets Time.timeScale to 1, so resume, escape and the loading paths all leave the
 * game running at normal speed.
 */
using TypeReferences;
using UnityEngine;
using UnityEngine.SceneManagement;
public class PausePanel : UIManager.Panel
{
    [SerializeField] private ModeInfo modeInfo;
    protected int currentMusicID = 0;
    public void Close()
	{
        AudioManager.Instance.PlayTap();
        // Restores normal time on every close path, including resume and escape.
        Time.timeScale = 1f;
        UIManager.PanelManager.Instance.ClosePanel(typeof(PausePanel)); 
    }
    public override void ShowPanel()
    {
        base.ShowPanel();
        if (InterstitialManager.Instance.OfferReady)
        {
            GameStats.sourceFullScreenOffer = "PausePanel";
            InterstitialManager.Instance.ShowInterstitial();
        }
        // Free run has no mode entry, so the icon is hidden; in the other branch the icon is given
        // a sprite but is not reactivated here.
        if (GameStats.GetFreeRunMode())
        {
            modeInfo.name.text = LocalizeSpace.Localizator.Instance.GetWord("Free run");
            modeInfo.discription.text = LocalizeSpace.Localizator.Instance.GetWord("free_run_discription");
            modeInfo.icon.gameObject.SetActive(false);
        }
        else
        {
            // Stage and level are both looked up for the current location, and the same triple
            // keys the name, description and icon.
            modeInfo.name.text = GameInfoParser.instance.GetModeName(GameStats.GetLocation(), GameStats.GetStage(GameStats.GetLocation()), GameStats.GetLevel(GameStats.GetLocation()));
            modeInfo.discription.text = GameInfoParser.instance.GetModeDiscription(GameStats.GetLocation(), GameStats.GetStage(GameStats.GetLocation()), GameStats.GetLevel(GameStats.GetLocation()));
            modeInfo.icon.sprite = GameInfoParser.instance.GetModeIcon(GameStats.GetLocation(), GameStats.GetStage(GameStats.GetLocation()), GameStats.GetLevel(GameStats.GetLocation()));
        }

    }
    public override void EscapePanel()
    {
        base.EscapePanel();
        Close();
    }
    private void LoadLevel()
    {
        Time.timeScale = 1f;
        Close();
        UIManager.PanelManager.Instance.OpenPanel(typeof(LoadingPanel), UIManager.PanelPosition.Last);
    }
    public void OpenMenuScreen()
	{
        AudioManager.Instance.PlayTap();
        if (GameStats.GetFreeRunMode())
        {
            Analytics.FreeRun_End();
        }
        // inMenu is true on both branches. Outside free run the try character is switched off, and
        // tryGame drops back to 0 once it passes CurrentNumberOfGame, for example 4 when that
        // count is 3.
        GameStats.inMenu = true;
        if (!GameStats.GetFreeRunMode())
        {
            GameStats.tryCharacterActive = false;
            if (GameStats.tryGame > GameInfoParser.instance.CurrentNumberOfGame())
            {
                GameStats.tryGame = 0;
            }
        }
        LoadLevel();
    }
    public void ResumeGame()
    {
        Close();
    }
    public void RestartGame()
    {
        Close();
        // In free run inMenu keeps its previous value; otherwise it is set false, so loading
        // returns to gameplay instead of the menu.
        if (!GameStats.GetFreeRunMode())
        {
            GameStats.inMenu = false;
            GameStats.tryCharacterActive = false;
        }
        LoadLevel();
    }
    public void OpenSettingsScreen()
	{
        AudioManager.Instance.PlayTap();
        UIManager.PanelManager.Instance.OpenCooperativePanel(typeof(OptionsPanel), UIManager.PanelPosition.Last);
    }
    public void OpenShopScreen()
    {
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
            // Logged after either branch, so it is recorded even when the store was not
            // initialized and NoInternetPanel opened instead.
            Analytics.Open_Shop("PausePanel");
        }
    }
    private void ShopSuccess()
    {
        GameStats.NumberOfShopSubPanel = 1;
        UIManager.PanelManager.Instance.OpenCooperativePanel(typeof(ShopPanel), UIManager.PanelPosition.Last);
        // Besides opening ShopPanel, this also starts a purchase of the large gold pack, passing
        // "StagePanel" as the source.
        StoreManager.Instance.Buy(GameStats.large_gold_packID, "StagePanel");
    }
    private void InternetFail()
    {
        UIManager.PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), UIManager.PanelPosition.Last);
    }
}
