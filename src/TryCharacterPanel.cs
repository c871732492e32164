/*
 * Pauses the game and offers a character trial. When GameStats.tryGame equals the current game
 * number, the offer is free: the main button activates the trial character and opens the loading
 * panel. Otherwise the offer is paid in respect: buying deducts the price and unlocks the
 * character, or, when respect is short, leads to the shop. Close records a show and then either
 * loads the level (free case) or just closes the panel. The same free-or-paid test is repeated in
 * ShowPanel, CharacterReview, TryCharacter and Close.
 */
using UnityEngine;
using UnityEngine.UI;
using UIManager;
using LocalizeSpace;

public class TryCharacterPanel : Panel
{
    [SerializeField]
    private TryCharacterPanelInfo characterPanelInfo;
    [SerializeField]
    private GameObject dataPrefab;
    [SerializeField]
    private Image characterImage;
    [SerializeField]
    private Text tryText;
    [SerializeField]
    private Text mainButtonText;

    /// <summary>
    /// Index of the shown character, also used to index GetCharacter() for analytics names.
    /// </summary>
    int currentTryCharacter;
    int currentLocation;
    int currentStage;
    int currentLevel;
    /// <summary>
    /// Time scale saved in ShowPanel and written back in HidePanel.
    /// </summary>
    float currentTimeScale;

    public override void ShowPanel()
    {
        base.ShowPanel();

        currentLocation = GameStats.GetLocation();
        currentStage = GameStats.GetStage(currentLocation);
        currentLevel = GameStats.GetLevel(currentLocation);

        // A value of 0 is replaced by 1 before the paid branch can read it.
        if (GameStats.tryCharacter == 0)
        {
            GameStats.tryCharacter = 1;
        }

        if (GameStats.tryGame == GameInfoParser.instance.CurrentNumberOfGame())
        {
            // PlayerPrefs counter defaults to -1, so the first show stores 0. It then advances by
            // one and wraps to 0 at the not-bought count; with 3 not-bought characters, a stored 2
            // becomes 3 and then 0.
            int charac = PlayerPrefs.GetInt("CharacterForTry", -1);
            charac++;
            if (charac >= GameInfoParser.instance.NotBoughtCharacter().Count)
            {
                charac = 0;
            }
            PlayerPrefs.SetInt("CharacterForTry", charac);
            // The shown character comes from NextNotBoughtCharacter, not directly from the counter
            // computed above.
            currentTryCharacter = GameInfoParser.instance.NextNotBoughtCharacter();
        }
        else
        {
            // Paid case shows the character already held in GameStats.tryCharacter.
            currentTryCharacter = GameStats.tryCharacter;
        }

        if (GameStats.tryGame == GameInfoParser.instance.CurrentNumberOfGame())
        {
            Analytics.OpenTryCharacter(GameInfoParser.instance.GetCharacter()[currentTryCharacter].name, true);
        }
        else
        {
            Analytics.OpenTryCharacter(GameInfoParser.instance.GetCharacter()[currentTryCharacter].name, false);
        }

        CharacterReview(currentTryCharacter);

        currentTimeScale = Time.timeScale;
        // The game is paused only after the panel has been filled.
        Time.timeScale = 0;
    }

    public override void HidePanel()
    {
        base.HidePanel();
        Time.timeScale = currentTimeScale;
    }

    public override void EscapePanel()
    {
        base.EscapePanel();
        Close();
    }

    public void Close()
    {
        AudioManager.Instance.PlayTap();
        bool freeTrial = GameStats.tryGame == GameInfoParser.instance.CurrentNumberOfGame();
        GameStats.tryCharacterActive = false;
        GameStats.AddShowTryCharacter();

        // The free-trial check is read above, before AddShowTryCharacter and this reset change
        // its terms.
        GameStats.tryGame = 0;

        if (freeTrial)
        {
            Analytics.CloseTryCharacter(GameInfoParser.instance.GetCharacter()[currentTryCharacter].name, true);
            // Free case: closing goes straight to loading, with tryCharacterActive already
            // cleared, so no trial is applied.
            LoadLevel();
        }
        else
        {
            Analytics.CloseTryCharacter(GameInfoParser.instance.GetCharacter()[currentTryCharacter].name, false);
            // Paid case: the panel just closes, and HidePanel restores the time scale.
            PanelManager.Instance.ClosePanel(typeof(TryCharacterPanel));
        }
    }

    void CharacterReview(int character)
    {
        characterImage.sprite = GameInfoParser.instance.GetSkinIcon((Characters)character, Skins.Skin1);
        characterImage.SetNativeSize();

        Vector2 size = characterImage.gameObject.GetComponent<RectTransform>().sizeDelta;
        // Width is forced to 980 and height keeps the sprite's ratio; for example, a native
        // 490x700 becomes 980x1400.
        characterImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1f, size.y / size.x) * 980f;

        characterPanelInfo.name.text = GameInfoParser.instance.GetCharacterName(character);
        characterPanelInfo.characteristicName.text = Localizator.Instance.GetWord("Characteristics");

        // Old bars are removed first so repeated shows do not stack them.
        characterPanelInfo.dataInfoPool.DestroyAllBars();

        if (GameStats.tryGame == GameInfoParser.instance.CurrentNumberOfGame())
        {
            tryText.text = Localizator.Instance.GetWord("TryFree");
            mainButtonText.text = Localizator.Instance.GetWord("TryItOut").ToUpper();

        }
        else
        {
            string tryPaidText = Localizator.Instance.GetWord("TryPaid");
            string price = GameInfoParser.instance.GetCharacterStringPrice((Characters)character) + string.Empty;

            // For example, a price of "500respect" becomes "500#", which then replaces the "#" in
            // the TryPaid template.
            price = price.Replace("respect", "#");

            tryPaidText = tryPaidText.Replace("#", price);

            tryText.text = tryPaidText;
            mainButtonText.text = Localizator.Instance.GetWord("ss_purchase").ToUpper();
        }

        for (int i = 0; i < GameInfoParser.instance.gameInfo.dataInfo.Count; i++)
        {
            // One bar per data info entry, each filled for this character and that entry's type.
            characterPanelInfo.dataInfoPool.CreateBar(0, dataPrefab);
            characterPanelInfo.dataInfoPool.ShowInfoPanel(character, GameInfoParser.instance.gameInfo.dataInfo[i].type);
        }
    }

    public void TryCharacter()
    {
        AudioManager.Instance.PlayTap();

        if (GameStats.tryGame == GameInfoParser.instance.CurrentNumberOfGame())
        {
            Analytics.BuyTryCharacter(GameInfoParser.instance.GetCharacter()[currentTryCharacter].name, true);
            // The trial flag and character are set before loading so the next level uses them.
            GameStats.tryCharacterActive = true;
            GameStats.tryCharacter = currentTryCharacter;
            LoadLevel();
        }
        else
        {
            Analytics.BuyTryCharacter(GameInfoParser.instance.GetCharacter()[currentTryCharacter].name, false);
            // tryGame is reset as soon as the button is pressed, whether or not the purchase
            // succeeds.
            GameStats.tryGame = 0;
            // In the paid branch ShowPanel set currentTryCharacter from GameStats.tryCharacter, so
            // both name the same character here.
            if (GameStats.GetRespect() >= GameInfoParser.instance.GetCharacterPrice(GameStats.tryCharacter))
            {
                GameStats.SetRespect(GameStats.GetRespect() - GameInfoParser.instance.GetCharacterPrice(GameStats.tryCharacter));
                // RespectReview receives the amount just spent.
                GameStats.RespectReview(GameInfoParser.instance.GetCharacterPrice(GameStats.tryCharacter));

                GameStats.SetBoughtCharacter(GameStats.tryCharacter, true);

                GameStats.SetCharacter(GameStats.tryCharacter);
                GameStats.SetSelectCharacter(GameStats.tryCharacter);

                GameStats.tryCharacterActive = false;
                GameStats.AddShowTryCharacter();

                PanelManager.Instance.ClosePanel(typeof(TryCharacterPanel));
            }
            else
            {
                // Not enough respect: the shop opens only when the paid flag is false; otherwise
                // nothing further happens.
                if (!GameInfoParser.instance.gameInfo.paid)
                {
                    Analytics.Menu_Shop();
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
        }
    }

    void ShopSuccess()
    {
        GameStats.NumberOfShopSubPanel = 1;
        PanelManager.Instance.OpenCooperativePanel(typeof(ShopPanel), PanelPosition.Last);

        // Opens the shop on sub-panel 1 and at once starts buying the large gold pack, labelled
        // "TryCharacter".
        StoreManager.Instance.Buy(GameStats.large_gold_packID, "TryCharacter");
    }

    void InternetFail()
    {
        PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), PanelPosition.Last);
    }

    void LoadLevel()
    {
        // Normal speed is set here because this panel paused the game, and the loading panel opens
        // while that pause is still in effect.
        Time.timeScale = 1f;
        PanelManager.Instance.OpenPanel(typeof(LoadingPanel), PanelPosition.Last);
    }

    public void OpenShopScreen()
    {
        // When the paid flag is true the method does nothing, not even play the sound.
        if (!GameInfoParser.instance.gameInfo.paid)
        {
            AudioManager.Instance.PlayTap();

            if (StoreManager.Instance.isInitialized)
            {
                ShopSuccessWithouBuy();
            }
            else
            {
                InternetFail();
            }

            // Logged whether the shop or the no-internet panel was opened.
            Analytics.Open_Shop("TryCharacterPanel");
        }
    }

    void ShopSuccessWithouBuy()
    {
        GameStats.NumberOfShopSubPanel = 1;
        PanelManager.Instance.OpenCooperativePanel(typeof(ShopPanel), PanelPosition.Last);
    }
}

/// <summary>
/// Serializable so the name text, characteristics text and bar pool can be assigned together in the
/// Inspector.
/// </summary>
[System.Serializable]
public class TryCharacterPanelInfo
{
    public Text name;
    public Text characteristicName;
    public DataInfoPool dataInfoPool;
}
