/*
 * Shows the character selection screen: a strip of character slots and a details area for the
 * character being viewed. GameStats holds two indices, the character in use (GetCharacter) and the
 * one being viewed (GetSelectCharacter). SetPage changes the viewed one, slot buttons switch the
 * one in use, and CharacterReview redraws everything from GameStats and GameInfoParser after each
 * change. The main button starts the game, switches to the viewed character, or buys it for
 * respect, and opens the shop when respect is short. Opening the panel may also show a pending
 * full-screen or welcome offer.
 */
using LocalizeSpace;
using System.Collections.Generic;
using UIManager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// One slot in the character strip. Its list index serves as the character number for icons,
/// ownership and the button's action.
/// </summary>
[System.Serializable]
public class CharacterPanelInfos
{
    public Image character;
    public Animator characterAnim;
    public Button button;
}
/// <summary>
/// Widgets of the details area for the character currently being viewed.
/// </summary>
[System.Serializable]
public class CharacterPanelInfo
{
    public Text name;
    public Text characteristicName;
    public GameObject selectedObject;
    public GameObject customizeObject;
    public GameObject customizeAlert;
    public GameObject purchaseAlert;
    public DataInfoPool dataInfoPool;

    public Button mainButton;
    public Text mainButtonText;
    public Animator mainButtonAnimator;
}

public class CharacterPanel : Panel
{
    [SerializeField] private CharacterPanelInfo characterPanelInfo;
    [SerializeField] private GameObject dataPrefab;
    [SerializeField] private HorizontalScrollSnap horizontalScrollSnap;

    [SerializeField] private List<CharacterPanelInfos> charactersPanelInfos = new List<CharacterPanelInfos>();

    public override void ShowPanel()
    {
        base.ShowPanel();
        
        // Scrolls to the character in use, not the one being viewed.
        horizontalScrollSnap.GoToScreen(GameStats.GetCharacter());
        RespectReview();
        CharacterReview();

        // A ready full-screen offer takes priority; the welcome offer opens only when no
        // full-screen offer is ready.
        if (InterstitialManager.Instance.OfferReady)
        {
            GameStats.sourceFullScreenOffer = "CharacterPanel";
            InterstitialManager.Instance.ShowInterstitial();
        }
        else if (InterstitialManager.Instance.WelcomeOfferReady)
        {
            InterstitialManager.Instance.OpenStartOffer();
        }
    }

    public override void EscapePanel()
    {
        base.EscapePanel();
        OpenMenuScreen();
    }

    public void OpenMenuScreen()
    {
        AudioManager.Instance.PlayTap();
        PanelManager.Instance.OpenPanel(typeof(MenuPanel), PanelPosition.Last);
        Analytics.CharacterScreen_Close();
    }
    public void OpenCustomizeScreen()
    {
        AudioManager.Instance.PlayTap();
        PanelManager.Instance.OpenPanel(typeof(CustomizePanel), PanelPosition.Last);
        Analytics.CustomizeScreen_Show();
    }

    public void OpenShopScreenWithCallInApp()
    {
        // Both shop entry points do nothing once gameInfo.paid is set. Otherwise the Open_Shop
        // event is logged whether the shop or the no-internet panel opens.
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
            Analytics.Open_Shop("CharacterPanel");
        }
    }

    private void ShopSuccessWithCallInApp()
    {
        //AppMetrica
        Analytics.Menu_Shop();
        GameStats.NumberOfShopSubPanel = 1;
        PanelManager.Instance.OpenCooperativePanel(typeof(ShopPanel), PanelPosition.Last);
        // Opens shop sub panel 1 and immediately starts a large gold pack purchase. This is the
        // route taken when respect is too low to buy a character.
        StoreManager.Instance.Buy(GameStats.large_gold_packID, "CharacterPanel");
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
            Analytics.Open_Shop("CharacterPanel");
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

    // Панель характеристик героя //
    private void RespectReview()
    {
        // The badges show whether a skin, or the viewed character itself, can be bought.
        // CharacterReview sets the same two flags again.
        characterPanelInfo.customizeAlert.SetActive(GameInfoParser.instance.CanBoughtSkin((Characters)GameStats.GetSelectCharacter()));
        characterPanelInfo.purchaseAlert.SetActive(GameInfoParser.instance.CanBoughtCharacter(GameStats.GetSelectCharacter()));
    }

    protected override void SubscribePanel()
    {
        base.SubscribePanel();
        characterPanelInfo.mainButton.onClick.AddListener(MainAction);

        for(int i = 0; i < charactersPanelInfos.Count; i++)
        {
            Sub(i);
        }
    }
    private void Sub(int value)
    {
        // Passing the index as a method parameter gives each lambda its own copy. A lambda that
        // captured the for-loop variable directly would see its final value, Count, in every
        // listener.
        charactersPanelInfos[value].button.onClick.AddListener(() => CharacterAction(value));
    }

    protected override void UnsubscribePanel()
    {
        base.UnsubscribePanel();
        // RemoveAllListeners drops every listener added at runtime, not only MainAction.
        // Persistent listeners set in the inspector remain.
        characterPanelInfo.mainButton.onClick.RemoveAllListeners();
        for (int i = 0; i < charactersPanelInfos.Count; i++)
        {
            UnSub(i);
        }
    }
    private void UnSub(int value)
    {
        charactersPanelInfos[value].button.onClick.RemoveAllListeners();
    }

    private void CharacterReview()
    {
        for(int i = 0; i < charactersPanelInfos.Count; i++)
        {
            charactersPanelInfos[i].character.sprite = GameInfoParser.instance.GetSkinIcon((Characters)i, (Skins)GameStats.GetSkin(i));
            // The slot animation's Active flag follows whether that character is owned.
            charactersPanelInfos[i].characterAnim.SetBool("Active", GameStats.GetBoughtCharacter(i));
        }

        characterPanelInfo.name.text = GameInfoParser.instance.GetCharacterName(GameStats.GetSelectCharacter());
        characterPanelInfo.characteristicName.text = Localizator.Instance.GetWord("Characteristics");
        characterPanelInfo.customizeObject.SetActive(GameStats.GetBoughtCharacter(GameStats.GetSelectCharacter()));
        // The selected marker shows only when the viewed character is owned and is also the one in
        // use.
        characterPanelInfo.selectedObject.SetActive(GameStats.GetBoughtCharacter(GameStats.GetCharacter()) && GameStats.GetCharacter() == GameStats.GetSelectCharacter());

        // The stat bars are rebuilt on every refresh. All bars are destroyed, then one is created
        // for each gameInfo.dataInfo entry, so duplicates never pile up.
        characterPanelInfo.dataInfoPool.DestroyAllBars();

        // The label is Start for the owned character in use, Select for another owned character,
        // and the price otherwise. These match the three branches of CharacterActionWithNotMoney.
        if (GameStats.GetBoughtCharacter(GameStats.GetSelectCharacter()))
        {
            characterPanelInfo.mainButtonAnimator.SetBool("Active", true);

            if (GameStats.GetCharacter() == GameStats.GetSelectCharacter())
            {
                characterPanelInfo.mainButtonText.text = Localizator.Instance.GetWord("Start").ToUpper();
            }
            else
            {
                characterPanelInfo.mainButtonText.text = Localizator.Instance.GetWord("Select").ToUpper();
            }
        }
        else
        {
            characterPanelInfo.mainButtonAnimator.SetBool("Active", false);
            characterPanelInfo.mainButtonText.text = GameInfoParser.instance.GetCharacterStringPrice((Characters)GameStats.GetSelectCharacter());
        }

        characterPanelInfo.customizeAlert.SetActive(GameInfoParser.instance.CanBoughtSkin((Characters)GameStats.GetSelectCharacter()));
        characterPanelInfo.purchaseAlert.SetActive(GameInfoParser.instance.CanBoughtCharacter(GameStats.GetSelectCharacter()));

        for (int i = 0; i < GameInfoParser.instance.gameInfo.dataInfo.Count; i++)
        {
            characterPanelInfo.dataInfoPool.CreateBar(0, dataPrefab);
            characterPanelInfo.dataInfoPool.ShowInfoPanel(GameStats.GetSelectCharacter(), GameInfoParser.instance.gameInfo.dataInfo[i].type);
        }
    }

    private void CharacterAction(int value)
    {
        // A slot tap only switches to an owned character that is not already in use. Unowned slots
        // and the current slot do nothing.
        if (GameStats.GetBoughtCharacter(value) && GameStats.GetCharacter() != value)
        {
            GameStats.SetCharacter(value);
            Analytics.Menu_Choose_Character();
            CharacterReview();
        }
    }

    private void CharacterActionWithNotMoney(int value)
    {
        if (GameStats.GetBoughtCharacter(value))
        {
            if (GameStats.GetCharacter() == value)
            {
                // Clears inMenu, then opens the loading panel to start play with this character.
                GameStats.inMenu = false;
                PanelManager.Instance.OpenPanel(typeof(LoadingPanel), PanelPosition.Last);
            }
            else
            {
                GameStats.SetCharacter(value);
                Analytics.Menu_Choose_Character();
                CharacterReview();
            }
        }
        else
        {
            // Example: with 500 respect and a price of 300, respect drops to 200, the character
            // becomes owned and in use, and -300 is reported through RespectReview. Below the
            // price, the shop opens and a gold pack purchase starts.
            if (GameStats.GetRespect() >= GameInfoParser.instance.GetCharacterPrice(value))
            {
                GameStats.SetRespect(GameStats.GetRespect() - GameInfoParser.instance.GetCharacterPrice(value));
                GameStats.SetBoughtCharacter(value, true);
                GameStats.SetCharacter(value);
                Analytics.Menu_Choose_Character_Buy_Money();
                GameStats.RespectReview(-GameInfoParser.instance.GetCharacterPrice(value));
                CharacterReview();
            }
            else
            {
                OpenShopScreenWithCallInApp();
            }
        }
    }

    private void MainAction()
    {
        // Acts on the viewed character, not the one in use.
        CharacterActionWithNotMoney(GameStats.GetSelectCharacter());
    }

    public void SetPage(int value)
    {
        AudioManager.Instance.PlayTap();
        // Changes only the viewed character; the character in use stays until the main button or a
        // slot switches it.
        GameStats.SetSelectCharacter(value);
        CharacterReview();
    }
}
