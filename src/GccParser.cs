/*
 * Loads remote offer and balance settings on enable and applies them over the inspector-set
 * defaults held in one GCCInformation object. GccParse reads a JSON string from PlayerPrefs and
 * splits it into an "offers" section and a "balance" section. Each section walks its known keys
 * and overwrites only the fields present. Balance data is also pushed into GameInfoParser right
 * after it is stored: mission prices, respect per game mode and skin prices. The property getters
 * read the same object, so other code sees the merged values once isInitialized is true.
 */
#pragma warning disable 618
using UnityEngine;
using System;
using System.Collections.Generic;

public class GccParser : MonoBehaviour
{
    /// <summary>
    /// Serialized defaults. The Init methods write into the settings objects and lists reached
    /// through this field, so any value missing from the JSON keeps its inspector value.
    /// </summary>
    [SerializeField]
    private GCCInformation information;

    // статические версии файлов конфигов

    public string OffersVersion;
    public string ConfigurationVersion;

    /// <summary>
    /// Language codes read from each ButtonText object. Codes not listed here are ignored, and the
    /// order of this array sets the order of the stored entries.
    /// </summary>
    private string[] languages = {"EN", "RU", "PT", "ES", "ZH", "DE", "IT", "FR", "JA"};

    /// <summary>
    /// Searches the scene with FindObjectOfType on every access, so each call pays for a search and
    /// returns null when no GccParser is loaded.
    /// </summary>
    public static GccParser Instance
    {
        get
        {
            return (GccParser)GameObject.FindObjectOfType(typeof(GccParser));
        }
    }

    /// <summary>
    /// False while GccParse runs and true after it, whether or not any stored config was found.
    /// </summary>
    public bool isInitialized = false;

    /// <summary>
    /// Parsing runs on every enable, not only the first, so re-enabling the object re-reads
    /// PlayerPrefs and reapplies the settings.
    /// </summary>
    public void OnEnable()
    {
        GccParse();
        DontDestroyOnLoad(gameObject);
    }

    #region Settings Params

    //Offers

    public AdsSettings AdsSettings
    {
        get
        {
            return information.offersSettings.adsSettings;
        }
    }

    public SmallBannerSettings SmallBannerSettings
    {
        get
        {
            return information.offersSettings.smallBannerSettings;
        }
    }

    public WelcomeOfferSettings WelcomeOfferSettings
    {
        get
        {
            return information.offersSettings.welcomeOfferSettings;
        }
    }

    public OfferSettings OfferSettings
    {
        get
        {
            return information.offersSettings.offerSettings;
        }
    }

    public OfferMenuSettings OfferMenuSettings
    {
        get
        {
            return information.offersSettings.offerMenuSettings;
        }
    }

    /// <summary>
    /// Builds a fresh language-to-text map on each access. Dictionary.Add throws if the list holds
    /// one language twice; the Init methods add each code at most once.
    /// </summary>
    public Dictionary<string, string> WelcomeButtonText
    {
        get
        {
            Dictionary<string, string> buttonText = new Dictionary<string, string>();
            for (int i = 0; i < WelcomeOfferSettings.buttonText.Count; i++)
            {
                buttonText.Add(WelcomeOfferSettings.buttonText[i].language, WelcomeOfferSettings.buttonText[i].value);
            }
            return buttonText;
        }
    }

    public Dictionary<string, string> OfferButtonText
    {
        get
        {
            Dictionary<string, string> buttonText = new Dictionary<string, string>();
            for (int i = 0; i < OfferSettings.buttonText.Count; i++)
            {
                buttonText.Add(OfferSettings.buttonText[i].language, OfferSettings.buttonText[i].value);
            }
            return buttonText;
        }
    }

    public Dictionary<string, string> OfferMenuButtonText
    {
        get
        {
            Dictionary<string, string> buttonText = new Dictionary<string, string>();
            for (int i = 0; i < OfferMenuSettings.buttonText.Count; i++)
            {
                buttonText.Add(OfferMenuSettings.buttonText[i].language, OfferMenuSettings.buttonText[i].value);
            }
            return buttonText;
        }
    }

    public Dictionary<string, string> AdsButtonText
    {
        get
        {
            Dictionary<string, string> buttonText = new Dictionary<string, string>();
            for (int i = 0; i < AdsSettings.buttonText.Count; i++)
            {
                buttonText.Add(AdsSettings.buttonText[i].language, AdsSettings.buttonText[i].value);
            }
            return buttonText;
        }
    }

    // Configuration

    public InAppSettings InappSettings
    {
        get
        {
            return information.configurationsSettings.inAppSettings;
        }
    }

    public List<ObjectPriceSettings> CharacterPriceSettings
    {
        get
        {
            return information.configurationsSettings.charactersPriceSettings;
        }
    }

    public List<ObjectPriceSettings> MissionsPriceSettings
    {
        get
        {
            return information.configurationsSettings.missionsPriceSettings;
        }
    }

    public List<ModeRespectSettings> RespectForGameSettings
    {
        get
        {
            return information.configurationsSettings.respectsForGameSettings;
        }
    }
    #endregion

    private void GccParse()
    {
        // Cleared first so that code polling this flag waits while the settings are being
        // replaced.
        isInitialized = false;
        GCCconfigsHandler.GCCConfigs();

        // GetString returns an empty string when the key is missing, so a first run with no stored
        // config skips parsing and keeps the serialized defaults.
        string _parsed = PlayerPrefs.GetString("default_storage_configs");
        if (_parsed.Length > 0)
        {
            var _JSONNode = AMUtils.JSON.Parse(_parsed);
            // Each section is turned back into text and parsed again on its own. The same pattern
            // repeats for every nested object below.
            InitOffers(AMUtils.JSON.Parse(_JSONNode["offers"].ToString()));
            InitConfiguration(AMUtils.JSON.Parse(_JSONNode["balance"].ToString()));
        }
        isInitialized = true;
		// Called only after all settings are applied and isInitialized is true.
		InterstitialManager.Instance.InitCustomCode();
    }


    /// <summary>
    /// A null section is skipped. The version is stored as given. Under "config", Ads, Offer,
    /// WelcomeOffer, SmallBanner and OfferMenuPanel each go to their own Init method, and a missing
    /// key leaves that group's settings as they were.
    /// </summary>
    private void InitOffers(AMUtils.JSONNode currentJson)
    {
        if (currentJson != null)
        {
            if (currentJson["version"] != null)
            {
                OffersVersion = (string)currentJson["version"];
            }
            if (currentJson["config"] != null)
            {
                AMUtils.JSONNode offers = AMUtils.JSON.Parse(currentJson["config"].ToString());

                if (offers["Ads"] != null)
                {
                    AMUtils.JSONNode ads = AMUtils.JSON.Parse(offers["Ads"].ToString());
                    InitAds(ads);
                }

                if (offers["Offer"] != null)
                {
                    AMUtils.JSONNode offer = AMUtils.JSON.Parse(offers["Offer"].ToString());
                    InitOffer(offer, OfferSettings);
                }

                if (offers["WelcomeOffer"] != null)
                {
                    AMUtils.JSONNode welcomeOffer = AMUtils.JSON.Parse(offers["WelcomeOffer"].ToString());
                    InitWelcomeOffer(welcomeOffer, WelcomeOfferSettings);
                }

                if (offers["SmallBanner"] != null)
                {
                    AMUtils.JSONNode smallBanner = AMUtils.JSON.Parse(offers["SmallBanner"].ToString());
                    InitSmallBanner(smallBanner);
                }

                if (offers["OfferMenuPanel"] != null)
                {
                    AMUtils.JSONNode offerMenuPanel = AMUtils.JSON.Parse(offers["OfferMenuPanel"].ToString());
                    InitOfferMenu(offerMenuPanel, OfferMenuSettings);
                }
            }
        }
    }

    /// <summary>
    /// Has the same shape as InitOffers, for the balance section. Each price or respect block is
    /// stored into its settings list and then at once copied into GameInfoParser, so
    /// GameInfoParser.instance must exist before GccParse runs when these keys are present.
    /// </summary>
    private void InitConfiguration(AMUtils.JSONNode currentJson)
    {
        if (currentJson != null)
        {
            if (currentJson["version"] != null)
            {
                ConfigurationVersion = (string)currentJson["version"];
            }
            if (currentJson["config"] != null)
            {
                AMUtils.JSONNode balance = AMUtils.JSON.Parse(currentJson["config"].ToString());
                if (balance["InApp"] != null)
                {
                    AMUtils.JSONNode inApp = AMUtils.JSON.Parse(balance["InApp"].ToString());
                    InitInApp(inApp);
                }

                if (balance["MissionsPrice"] != null)
                {
                    AMUtils.JSONNode missionPrice = AMUtils.JSON.Parse(balance["MissionsPrice"].ToString());
                    InitPrice(missionPrice, MissionsPriceSettings);
                    InitMissionsPriceGcc();
                }

                if(balance["RespectForGame"] != null)
                {
                    AMUtils.JSONNode respectForGame = AMUtils.JSON.Parse(balance["RespectForGame"].ToString());
                    InitRespectForGame(respectForGame, RespectForGameSettings);
                    InitRespectForGameGcc();
                }

                if (balance["CharactersPrice"] != null)
                {
                    AMUtils.JSONNode characterPrice = AMUtils.JSON.Parse(balance["CharactersPrice"].ToString());
                    InitPrice(characterPrice, CharacterPriceSettings);
                    InitCharactersPriceGcc();
                }
            }
        }
    }

    /// <summary>
    /// Each scalar field is overwritten only when its key is present. A present ButtonText replaces
    /// the whole list: for example, {"EN":"Watch","FR":"Voir","XX":"?"} leaves two entries, EN then
    /// FR, and drops XX. An empty ButtonText object leaves the list empty.
    /// </summary>
    private void InitAds(AMUtils.JSONNode currentJson)
    {
        if (AdsSettings != null)
        {
            if (currentJson["Activity"] != null) { AdsSettings.activity = currentJson["Activity"].AsBool; }
            if (currentJson["Period"] != null) { AdsSettings.period = currentJson["Period"].AsFloat; }
            if (currentJson["Appearing"] != null) { AdsSettings.appearing = currentJson["Appearing"].AsFloat; }
            if (currentJson["OnlyCommercial"] != null) { AdsSettings.onlyCommercial = currentJson["OnlyCommercial"].AsBool; }
            if (currentJson["CommercialOnlyDisableTime"] != null) { AdsSettings.commercialOnlyDisableTime = currentJson["CommercialOnlyDisableTime"].AsFloat; }
            if (currentJson["ButtonText"] != null)
            {
                AdsSettings.buttonText.Clear();
                var buttonText = AMUtils.JSON.Parse(currentJson["ButtonText"].ToString());
                for (int i = 0; i < languages.Length; i++)
                {
                    if (buttonText[languages[i]] != null)
                    {
                        ButtonTextSettings texts = new ButtonTextSettings();
                        texts.language = languages[i];
                        texts.value = (string)buttonText[languages[i]];
                        AdsSettings.buttonText.Add(texts);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works like InitOffer without the carousel and shop flags. StaticOffer is read as a nested
    /// object, ButtonText replaces the stored texts in languages order, and null settings skip
    /// everything.
    /// </summary>
    private void InitWelcomeOffer(AMUtils.JSONNode currentJson, WelcomeOfferSettings offerSettings)
    {
        if (offerSettings != null)
        {
            if (currentJson["StaticOffer"] != null)
            {
                if (currentJson["StaticOffer"]["Activity"] != null) { offerSettings.staticOfferSettings.activity = currentJson["StaticOffer"]["Activity"].AsBool; }
                if (currentJson["StaticOffer"]["CrossAppearing"] != null) { offerSettings.staticOfferSettings.crossAppearing = currentJson["StaticOffer"]["CrossAppearing"].AsFloat; }
            }
            if (currentJson["ShowPrices"] != null) { offerSettings.showPrice = currentJson["ShowPrices"].AsBool; }
            if (currentJson["ButtonText"] != null)
            {
                offerSettings.buttonText.Clear();
                var buttonText = AMUtils.JSON.Parse(currentJson["ButtonText"].ToString());
                for (int i = 0; i < languages.Length; i++)
                {
                    if (buttonText[languages[i]] != null)
                    {
                        ButtonTextSettings texts = new ButtonTextSettings();
                        texts.language = languages[i];
                        texts.value = (string)buttonText[languages[i]];
                        offerSettings.buttonText.Add(texts);
                    }
                }
            }
        }


    }

    /// <summary>
    /// Reads only ShowPrices and ButtonText. A null settings object skips the whole block.
    /// </summary>
    private void InitOfferMenu(AMUtils.JSONNode currentJson, OfferMenuSettings offerSettings)
    {
        if (offerSettings != null) 
        {
            if (currentJson["ShowPrices"] != null) { offerSettings.showPrice = currentJson["ShowPrices"].AsBool; }
            if (currentJson["ButtonText"] != null) 
            {
                offerSettings.buttonText.Clear();
                var buttonText = AMUtils.JSON.Parse(currentJson["ButtonText"].ToString());
                for (int i = 0; i < languages.Length; i++)
                {
                    if (buttonText[languages[i]] != null)
                    {
                        ButtonTextSettings texts = new ButtonTextSettings();
                        texts.language = languages[i];
                        texts.value = (string)buttonText[languages[i]];
                        offerSettings.buttonText.Add(texts);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the nested static and carousel objects, each with Activity and CrossAppearing, plus
    /// the top-level flags. Any absent key leaves its field unchanged.
    /// </summary>
    private void InitOffer(AMUtils.JSONNode currentJson, OfferSettings offerSettings)
    {
        if (offerSettings != null)
        {
            if (currentJson["StaticOffer"] != null)
            {
                if (currentJson["StaticOffer"]["Activity"] != null) { offerSettings.staticOfferSettings.activity = currentJson["StaticOffer"]["Activity"].AsBool; }
                if (currentJson["StaticOffer"]["CrossAppearing"] != null) { offerSettings.staticOfferSettings.crossAppearing = currentJson["StaticOffer"]["CrossAppearing"].AsFloat; }
            }
            if (currentJson["ShowPrices"] != null) { offerSettings.showPrice = currentJson["ShowPrices"].AsBool; }
            if (currentJson["InitShopForShowOffer"] != null) { offerSettings.initShopForShowOffer = currentJson["InitShopForShowOffer"].AsBool; }
            if (currentJson["СarouselOffer"] != null)
            {
                if (currentJson["СarouselOffer"]["Activity"] != null) { offerSettings.carouselOfferSettings.activity = currentJson["СarouselOffer"]["Activity"].AsBool; }
                if (currentJson["СarouselOffer"]["CrossAppearing"] != null) { offerSettings.carouselOfferSettings.crossAppearing = currentJson["СarouselOffer"]["CrossAppearing"].AsFloat; }
            }
            if (currentJson["ButtonText"] != null)
            {
                offerSettings.buttonText.Clear();
                var buttonText = AMUtils.JSON.Parse(currentJson["ButtonText"].ToString());
                for (int i = 0; i < languages.Length; i++)
                {
                    if (buttonText[languages[i]] != null)
                    {
                        ButtonTextSettings texts = new ButtonTextSettings();
                        texts.language = languages[i];
                        texts.value = (string)buttonText[languages[i]];
                        offerSettings.buttonText.Add(texts);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads only Activity and Appearing; absent keys keep their values.
    /// </summary>
    private void InitSmallBanner(AMUtils.JSONNode currentJson)
    {
        if (SmallBannerSettings != null)
        {
            if (currentJson["Activity"] != null) { SmallBannerSettings.activity = currentJson["Activity"].AsBool; }
            if (currentJson["Appearing"] != null) { SmallBannerSettings.appearing = currentJson["Appearing"].AsFloat; }
        }
    }

    /// <summary>
    /// Pack sizes are read as ints. The small, medium and large pack handlers later add these
    /// amounts to respect.
    /// </summary>
    private void InitInApp(AMUtils.JSONNode currentJson)
    {
        if (InappSettings != null)
        {
            if (currentJson["SmallPack"] != null) { InappSettings.smallPack = currentJson["SmallPack"].AsInt; }
            if (currentJson["MediumPack"] != null) { InappSettings.mediumPack = currentJson["MediumPack"].AsInt; }
            if (currentJson["LargePack"] != null) { InappSettings.largePack = currentJson["LargePack"].AsInt; }
        }
    }

    /// <summary>
    /// Rebuilds the list from scratch, with one entry per top-level element in positional order,
    /// named objectname0, objectname1 and so on. Each non-null child is cast to int: for example,
    /// [[100,200],[300]] gives objectname0 with prices 100 and 200, and objectname1 with 300.
    /// </summary>
    private void InitPrice(AMUtils.JSONNode currentJson, List<ObjectPriceSettings> objectsPriceSettings)
    {
        objectsPriceSettings.Clear();
        for (int i = 0; i < currentJson.Count; i++)
        {
            ObjectPriceSettings objectPriceSettings = new ObjectPriceSettings();
            objectPriceSettings.objName = "objectname" + i;
            for (int j = 0; j < currentJson[i].Count; j++)
            {
                if (currentJson[i][j] != null)
                {
                    objectPriceSettings.price.Add((int)currentJson[i][j]);
                }
            }
            objectsPriceSettings.Add(objectPriceSettings);
        }
    }

    /// <summary>
    /// Mode names come from the JSON keys in order, so keys[i] must line up with currentJson[i]; a
    /// key that is not a GameMode name (case ignored) is skipped.
    /// </summary>
    private void InitRespectForGame(AMUtils.JSONNode currentJson, List<ModeRespectSettings> modeRespectSettings)
    {
        modeRespectSettings.Clear();
        // This second parser supplies the key names by position, while the values are still read
        // from currentJson by index.
        JSONObject respectJSON = new JSONObject(currentJson.ToString(), false);
        for(int i = 0; i < currentJson.Count; i++)
        {
            ModeRespectSettings modeRespect = new ModeRespectSettings();
            // A skipped key leaves the list one shorter, so later modes sit at lower indexes than
            // their JSON position. InitRespectForGameGcc pairs by index and applies an entry only
            // where its modeName matches.
            if (!Enum.TryParse(respectJSON.keys[i], true, out modeRespect.modeName))
                continue;
            for (int j = 0; j < currentJson[i].Count; j++)
            {
                if (currentJson[i][j] != null)
                {
                    modeRespect.respect.Add((int)currentJson[i][j]);
                }
            }
            modeRespectSettings.Add(modeRespect);
        }
    }

    /// <summary>
    /// Index i becomes Characters and index j becomes Skins: for example, row 2, element 1 with
    /// value 500 calls SetSkinPrice((Characters)2, (Skins)1, 500). Every stored row and element is
    /// passed on.
    /// </summary>
    private void InitCharactersPriceGcc()
    {
        for (int i = 0; i < CharacterPriceSettings.Count; i++)
        {
            for (int j = 0; j < CharacterPriceSettings[i].price.Count; j++)
            {
                GameInfoParser.instance.SetSkinPrice((Characters)i, (Skins)j, CharacterPriceSettings[i].price[j]);
            }
        }
    }

    /// <summary>
    /// Both loops stop at the shorter of the stored prices and the game's data. With 3 price rows
    /// and 2 locations, row 2 is ignored, and a location with more missions than prices keeps the
    /// existing respectPrice on its extra missions.
    /// </summary>
    private void InitMissionsPriceGcc()
    {
       for (int i = 0; i < Mathf.Min(MissionsPriceSettings.Count, GameInfoParser.instance.Locations.Count); i++)
        {
            for (int j = 0; j < Mathf.Min(MissionsPriceSettings[i].price.Count, GameInfoParser.instance.Locations[i].missionsInfo.Count); j++)
            {
                GameInfoParser.instance.Locations[i].missionsInfo[j].respectPrice = MissionsPriceSettings[i].price[j];
            }
        }
    }

    /// <summary>
    /// Pairs entries by index up to the shorter list and writes only where the stored modeName
    /// equals the gameModeType at that index. For example, if stored entry 1 is a different mode
    /// from gameModeInfo[1], that mode keeps its starToRespect values. Within a match, copying
    /// stops at the shorter of starToRespect and respect.
    /// </summary>
    public void InitRespectForGameGcc()
    {
        for (int i = 0; i < Mathf.Min(GameInfoParser.instance.gameInfo.gameModeInfo.Count, RespectForGameSettings.Count); i++)
        {
            if (RespectForGameSettings[i].modeName == GameInfoParser.instance.gameInfo.gameModeInfo[i].gameModeType)
            {
                for (int j = 0; j < Mathf.Min(GameInfoParser.instance.gameInfo.gameModeInfo[i].starToRespect.Count, RespectForGameSettings[i].respect.Count); j++)
                {
                    GameInfoParser.instance.gameInfo.gameModeInfo[i].starToRespect[j] = RespectForGameSettings[i].respect[j];
                }
            }
        }
    }
}
