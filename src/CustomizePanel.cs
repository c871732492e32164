/*
 * Shows the skin screen for the character being viewed on the character screen. GameStats holds
 * two skin indices per character: the previewed skin (GetSelectSkin) and the applied skin
 * (GetSkin). Tapping a skin icon previews that skin, and tapping it again applies it if owned. The
 * main button starts the game, applies the previewed skin, or buys it for respect, and opens the
 * shop when respect is short. ReviewPanel and each skin change redraw the screen through
 * CharacterReview.
 */
using LocalizeSpace;
using System.Collections.Generic;
using UIManager;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Large preview image and main button of the skin screen.
/// </summary>
[System.Serializable]
public class SkinPanelInfo
{
    public Image character;
    /// <summary>
    /// Width in UI units that the preview is scaled to, keeping its aspect ratio.
    /// </summary>
    public float defaultWidth = 640;
    public Button mainButton;
    public GameObject alert;
    public Text mainButtonText;
    public Animator mainButtonAnimator;
}

/// <summary>
/// One skin icon; its list index serves as the skin number.
/// </summary>
[System.Serializable]
public class SkinPanelInfos
{
    public Button button;
    public Image skinIcon;

    public GameObject accept;
    public GameObject selected;
}

public class CustomizePanel : Panel
{
    [SerializeField] private SkinPanelInfo skinPanelInfo;
    [SerializeField] private List<SkinPanelInfos> skinPanelInfos = new List<SkinPanelInfos>();

    public override void ShowPanel()
    {
        base.ShowPanel();

        // Only the full-screen offer is checked here; the character screen also checks the welcome
        // offer.
        if (InterstitialManager.Instance.OfferReady)
        {
            GameStats.sourceFullScreenOffer = "CustomizePanel";
            InterstitialManager.Instance.ShowInterstitial();
        }
    }

    public override void ReviewPanel()
    {
        // The redraw happens on review, not in ShowPanel.
        base.ReviewPanel();
        RespectReview();
        CharacterReview();
    }

    public override void EscapePanel()
    {
        base.EscapePanel();
        OpenCharacterScreen();
    }

    public void OpenShopScreenWithCallInApp()
    {
        if (!GameInfoParser.instance.gameInfo.paid)
        {
            AudioManager.Instance.PlayTap();
            if (StoreManager.Instance.isInitialized)
            {
                ShopSuccessWithCallInApp();
            }
            else
            {
                InternetFail();
            }
            //AppMetrica
            Analytics.Open_Shop("CustomizePanel");
        }
    }

    private void ShopSuccessWithCallInApp()
    {
        //AppMetrica
        Analytics.Menu_Shop();
        GameStats.NumberOfShopSubPanel = 1;
        PanelManager.Instance.OpenCooperativePanel(typeof(ShopPanel), PanelPosition.Last);
        // Opens shop sub panel 1 and starts a large gold pack purchase, the route taken when
        // respect is too low for a skin.
        StoreManager.Instance.Buy(GameStats.large_gold_packID, "CustomizePanel");
    }

    public void OpenShopScreen()
    {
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
            //AppMetrica
            Analytics.Open_Shop("CustomizePanel");
        }
    }

    private void ShopSuccess()
    {
        //AppMetrica
        Analytics.Menu_Shop();
        GameStats.NumberOfShopSubPanel = 1;
        PanelManager.Instance.OpenCooperativePanel(typeof(ShopPanel), PanelPosition.Last);
    }

    private void InternetFail()
    {
        PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), PanelPosition.Last);
    }

    public void OpenCharacterScreen()
    {
        AudioManager.Instance.PlayTap();
        PanelManager.Instance.OpenPanel(typeof(CharacterPanel), PanelPosition.Last);
        Analytics.CustomizeScreen_Close();
    }

    private void RespectReview()
    {
        // Badge for whether the previewed skin can be bought. CharacterReview sets it again.
        skinPanelInfo.alert.SetActive(GameInfoParser.instance.CanBoughtSkin
            ((Characters)GameStats.GetSelectCharacter(), (Skins)GameStats.GetSelectSkin(GameStats.GetSelectCharacter())));
    }

    private void CharacterReview()
    {
        int character = GameStats.GetSelectCharacter();
        int skin = GameStats.GetSelectSkin(GameStats.GetSelectCharacter());

        skinPanelInfo.character.sprite = GameInfoParser.instance.GetSkinIcon((Characters)character, (Skins)skin);
        // Native size first, then rescaled: a 320 by 480 sprite becomes 640 wide and 480 * 640 /
        // 320 = 960 tall.
        skinPanelInfo.character.SetNativeSize();
        Vector2 size = skinPanelInfo.character.gameObject.GetComponent<RectTransform>().sizeDelta;
        skinPanelInfo.character.gameObject.GetComponent<RectTransform>().sizeDelta =
            new Vector2(skinPanelInfo.defaultWidth, size.y * skinPanelInfo.defaultWidth / size.x);

        for (int i = 0; i < skinPanelInfos.Count; i++)
        {
            skinPanelInfos[i].skinIcon.sprite = GameInfoParser.instance.GetSkinColorIcon((Characters)character, (Skins)i);
            // selected marks the previewed skin; accept marks the applied one.
            skinPanelInfos[i].selected.SetActive(GameStats.GetSelectSkin(GameStats.GetSelectCharacter()) == i);
            skinPanelInfos[i].accept.SetActive(GameStats.GetSkin(GameStats.GetSelectCharacter()) == i);
        }

        if (GameStats.GetBoughtSkin(character, skin))
        {
            skinPanelInfo.mainButtonAnimator.SetBool("Active", true);

            // The label is Start, Select or the price, matching the branches of SkinActionWithBuy.
            if (GameStats.GetSkin(character) == GameStats.GetSelectSkin(character))
            {
                skinPanelInfo.mainButtonText.text = Localizator.Instance.GetWord("Start").ToUpper();
            }
            else
            {
                skinPanelInfo.mainButtonText.text = Localizator.Instance.GetWord("Select").ToUpper();
            }
        }
        else
        {
            skinPanelInfo.mainButtonAnimator.SetBool("Active", false);
            skinPanelInfo.mainButtonText.text = GameInfoParser.instance.GetSkinStringPrice((Characters)character, (Skins)skin);
        }

        skinPanelInfo.alert.SetActive(GameInfoParser.instance.CanBoughtSkin((Characters)character, (Skins)skin));
    }

    protected override void SubscribePanel()
    {
        base.SubscribePanel();
        for (int i = 0; i < skinPanelInfos.Count; i++)
        {
            Sub(i);
        }
        skinPanelInfo.mainButton.onClick.AddListener(MainAction);
    }
    private void Sub(int val)
    {
        // The parameter gives each lambda its own index, as in CharacterPanel.Sub.
        skinPanelInfos[val].button.onClick.AddListener(() => Select(val));
    }

    protected override void UnsubscribePanel()
    {
        base.UnsubscribePanel();
        for (int i = 0; i < skinPanelInfos.Count; i++)
        {
            Unsub(i);
        }
        // RemoveAllListeners drops every runtime listener on these buttons. Persistent inspector
        // listeners remain.
        skinPanelInfo.mainButton.onClick.RemoveAllListeners();
    }
    private void Unsub(int val)
    {
        skinPanelInfos[val].button.onClick.RemoveAllListeners();
    }

    private void Select(int value)
    {
        // The first tap on an icon only previews it. A second tap goes to SkinAction, which
        // applies an owned skin and ignores one that is unowned or already applied. Buying happens
        // only through the main button.
        if (GameStats.GetSelectSkin(GameStats.GetSelectCharacter()) != value)
        {
            GameStats.SetSelectSkin(GameStats.GetSelectCharacter(), value);
            CharacterReview();
        }
        else
        {
            SkinAction(value);
        }
    }
    private void SkinActionWithBuy(int skinValue)
    {
        if (GameStats.GetBoughtSkin(GameStats.GetSelectCharacter(), skinValue))
        {
            if (GameStats.GetSkin(GameStats.GetSelectCharacter()) == skinValue)
            {
                // Starts play with the applied skin, clearing inMenu first.
                GameStats.inMenu = false;
                PanelManager.Instance.OpenPanel(typeof(LoadingPanel), PanelPosition.Last);
            }
            else
            {
                GameStats.SetSkin(GameStats.GetSelectCharacter(), skinValue);
                Analytics.Menu_Choose_Skins();
                CharacterReview();
            }
        }
        else
        {
            BuyForRespect(skinValue);
        }
    }

    private void SkinAction(int skinValue)
    {
        if (GameStats.GetBoughtSkin(GameStats.GetSelectCharacter(), skinValue) && GameStats.GetSkin(GameStats.GetSelectCharacter()) != skinValue)
        {
            GameStats.SetSkin(GameStats.GetSelectCharacter(), skinValue);
            Analytics.Menu_Choose_Skins();
            CharacterReview();
        }
    }

    private void BuyForRespect(int skinValue)
    {
        // Example: with 100 respect and a price of 120, nothing is deducted and the shop opens
        // with a gold pack purchase. With 500 and 120, respect drops to 380, and the skin is
        // marked owned and applied.
        if (GameStats.GetRespect() >= GameInfoParser.instance.GetSkinPrice((Characters)GameStats.GetSelectCharacter(), (Skins)skinValue))
        {
            GameStats.SetRespect(GameStats.GetRespect() - GameInfoParser.instance.GetSkinPrice((Characters)GameStats.GetSelectCharacter(), (Skins)skinValue));
            GameStats.SetBoughtSkin(GameStats.GetSelectCharacter(), skinValue, true);
            GameStats.SetSkin(GameStats.GetSelectCharacter(), skinValue);
            Analytics.Menu_Choose_Skins_Buy_Money();
            GameStats.RespectReview(-GameInfoParser.instance.GetSkinPrice((Characters)GameStats.GetSelectCharacter(), (Skins)skinValue));
            CharacterReview();
        }
        else
        {
            OpenShopScreenWithCallInApp();
        }
    }

    
    private void MainAction()
    {
        // Acts on the previewed skin of the viewed character.
        SkinActionWithBuy(GameStats.GetSelectSkin(GameStats.GetSelectCharacter()));
    }
}
