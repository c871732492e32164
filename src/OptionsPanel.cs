/*
 * Settings panel. On show it may play a ready interstitial and it turns on the policy text. On
 * review it loads the config version and the three slider positions from GameStats. Each slider
 * callback first stores the value in GameStats and then applies it to the live audio or controller
 * manager when one exists. The shop button works only for unpaid games: it opens ShopPanel when
 * the store is initialized and NoInternetPanel otherwise.
 */
using TypeReferences;
using UnityEngine;
using UnityEngine.UI;
public class OptionsPanel : UIManager.Panel
{
    [SerializeField] private GameObject policyText;
    [SerializeField] private Text configVersion;
    [SerializeField] private Slider musicSlider;
    [SerializeField] private Slider soundSlider;
    [SerializeField] private Slider sensitivityXSlider;
    public override void ShowPanel()
    {
        base.ShowPanel();
        // Any time an interstitial is ready it is shown at once, and the source is written to
        // GameStats before ShowInterstitial is called.
        if (InterstitialManager.Instance.OfferReady)
        {
            GameStats.sourceFullScreenOffer = "SettingsPanel";
            InterstitialManager.Instance.ShowInterstitial();
        }
        policyText.SetActive(true);
    }
    public override void ReviewPanel()
    {
        base.ReviewPanel();
        configVersion.text = GccParser.Instance.OffersVersion;
        musicSlider.value = GameStats.GetMusicVolume();
        soundSlider.value = GameStats.GetSoundVolume();
        sensitivityXSlider.value = GameStats.GetSensitivityXVolume();
    }
    public void OpenShopScreen()
    {
        // For paid games the button does nothing at all, not even the tap sound.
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
        }
    }
    private void ShopSuccess()
    {
        Analytics.Menu_Shop();
        GameStats.NumberOfShopSubPanel = 1;
        UIManager.PanelManager.Instance.OpenCooperativePanel(typeof(ShopPanel), UIManager.PanelPosition.Last);
    }
    private void InternetFail()
    {
        UIManager.PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), UIManager.PanelPosition.Last);
    }
    public override void EscapePanel()
    {
        base.EscapePanel();
        CloseSettingsScreen();
    }
    public void CloseSettingsScreen()
	{
        UIManager.PanelManager.Instance.ClosePanel(typeof(OptionsPanel));
	}
    /// <summary>
    /// A single slider drives both X and Y sensitivity on the controller, but only the X value is
    /// stored in GameStats.
    /// </summary>
    public void OnSensivityXValueChange(float value)
    {
        GameStats.SetSensitivityXVolume(value);
        // The value is stored even when no ControlllerSettings instance exists; the live
        // controller is updated only when one is present.
        if (ControlllerSettings.Instance != null)
        {
            ControlllerSettings.Instance.SetSensitivityX(value);
            ControlllerSettings.Instance.SetSensitivityY(value);
        }
    }
    public void OnSoundValueChange(float value)
    {
        GameStats.SetSoundVolume(value);
        // Uses UnityEngine.Object's bool conversion, so a missing or destroyed AudioManager skips
        // the live update while the stored volume still changes.
        if (AudioManager.Instance)
        {
            AudioManager.Instance.SetVolumeSound(value);
        }
    }
    public void OnMusicValueChange(float value)
    {
        GameStats.SetMusicVolume(value);
        if (AudioManager.Instance)
        {
            AudioManager.Instance.SetVolumeMusic(value);
        }
    }
    public void OpenURL()
	{
        AudioManager.Instance.PlayTap();
        Application.OpenURL(AMEvents.Policy.GetPrivacyUrl());
	}
}
