/*
 * Sends named gameplay, menu, ad, offer and purchase events to AnalytiAll.EventManager.LogEvent,
 * sometimes with a dictionary of string parameters. The class is static and keeps no state of its
 * own. Many events add context taken at call time: GameStats supplies indices for the current
 * location, stage, level, character and skin, and GameInfoParser.instance turns those indices into
 * names. The purchase methods also pass the two boots offer IDs on to the IAP methods at the end.
 * Those methods tag their events with the offers config version from GccParser.
 */
using UnityEngine;
using System.Collections.Generic; 

public class Analytics{

	/////////////////
	// CROSS PANEL //
	/////////////////
	public static void OpenCrossPanel(){
		AnalytiAll.EventManager.LogEvent("OpenCrossPanel");

	}

	public static void CloseCrossPanel(){
		AnalytiAll.EventManager.LogEvent("CloseCrossPanel");
	}

	///////////////////
	// ADD TIME PANEL//
	///////////////////
	public static void OpenAddTimePanel(){
		AnalytiAll.EventManager.LogEvent("OpenAddTimePanel");
	}

	public static void CloseAddTimePanel(){
		AnalytiAll.EventManager.LogEvent("CloseAddTimePanel");
	}

	////////////////
	//TRY CHARACTER
	////////////////
	public static void OpenTryCharacter(string character, bool tryCharacter){
		// Locations is indexed by GameStats.GetLocation(), so an index outside that list throws
		// before anything is logged. GetStage and GetLevel are shifted by one, so a stage of 0 is
		// sent as "1". The character name comes from the caller, not from the current selection.
		var parameters = new Dictionary<string, string>
		{
			{ "Location", GameInfoParser.instance.Locations[GameStats.GetLocation()].name},
			{ "Mission", (GameStats.GetStage(GameStats.GetLocation())+1).ToString()},
			{ "Level"   , (GameStats.GetLevel(GameStats.GetLocation())+1).ToString()},
			{ "Character", character }
		};

		// tryCharacter picks the free-screen event name and false picks the paid-screen one; both
		// send the same parameters.
		if(tryCharacter){
			AnalytiAll.EventManager.LogEvent("TryCharacterFreeScreen_Show", parameters);
		}else{
			AnalytiAll.EventManager.LogEvent("TryCharacterPaidScreen_Show", parameters);
		}
		
	}

	public static void CloseTryCharacter(string character, bool tryCharacter){
		var parameters = new Dictionary<string, string>
		{
			{ "Location", GameInfoParser.instance.Locations[GameStats.GetLocation()].name},
			{ "Mission", (GameStats.GetStage(GameStats.GetLocation())+1).ToString()},
			{ "Level"   , (GameStats.GetLevel(GameStats.GetLocation())+1).ToString()},
			{ "Character", character}
		};

		// The same free or paid split as the show event, so a show and its close can be paired by
		// screen type.
		if(tryCharacter){
			AnalytiAll.EventManager.LogEvent("TryCharacterFreeScreen_Close", parameters);
		}else{
			AnalytiAll.EventManager.LogEvent("TryCharacterPaidScreen_Close", parameters);
		}
	}

	public static void BuyTryCharacter(string character, bool tryCharacter){
		var parameters = new Dictionary<string, string>
		{
			{ "Location", GameInfoParser.instance.Locations[GameStats.GetLocation()].name},
			{ "Mission", (GameStats.GetStage(GameStats.GetLocation())+1).ToString()},
			{ "Level"   , (GameStats.GetLevel(GameStats.GetLocation())+1).ToString()},
			{ "Character", character}
		};

		if(tryCharacter){
			AnalytiAll.EventManager.LogEvent("TryCharacterFreeScreen_Buy", parameters);
		}else{
		}
	}

	///////////////
	// First Luanch
	//////////////
	public static void FirstLaunch(){
		AnalytiAll.EventManager.LogEvent("FirstLaunch");
	}

	///////////////
	//TUTORIAL
	/////////////
	public static void TutorialStart(){
		// Unlike the try-character events, the character name here is the current selection:
		// GameStats.GetCharacter() indexes the list returned by
		// GameInfoParser.instance.GetCharacter().
		var parameters = new Dictionary<string, string>
		{
			{ "Location", GameInfoParser.instance.Locations[GameStats.GetLocation()].name},
			{ "Mission", (GameStats.GetStage(GameStats.GetLocation())+1).ToString()},
			{ "Level"   , (GameStats.GetLevel(GameStats.GetLocation())+1).ToString()},
			{ "Character", GameInfoParser.instance.GetCharacter()[GameStats.GetCharacter()].name}
		};
		AnalytiAll.EventManager.LogEvent("TutorialStart", parameters);
	}

	public static void TutorialEnd(string status, string star, string points){
		// status, star and points are sent exactly as the caller formatted them. They share key
		// names with Level_End and differ only in the event name.
		var parameters = new Dictionary<string, string>
		{
			{ "Location", GameInfoParser.instance.Locations[GameStats.GetLocation()].name},
			{ "Mission", (GameStats.GetStage(GameStats.GetLocation())+1).ToString()},
			{ "Level"   , (GameStats.GetLevel(GameStats.GetLocation())+1).ToString()},
			{ "Character", GameInfoParser.instance.GetCharacter()[GameStats.GetCharacter()].name},
			{ "Result", status},
			{ "Star", star},
			{ "Points", points}
	    };
		AnalytiAll.EventManager.LogEvent("TutorialEnd", parameters);
	}

	public static void TutorialEndButton(string buttonName){
		// Only the button name is sent, so this event carries no location or level context.
		var parameters = new Dictionary<string, string>
		{
			{ "Button", buttonName}
	    };
		AnalytiAll.EventManager.LogEvent("TutorialEndButton", parameters);
	}

	////////////
	// OFFERS //
	///////////
	public static void OfferShow(string callFrom){
		// The key is "CallFrom" with a capital C, while Reward_Show and the purchase events use
		// "callFrom". Queries must match each spelling exactly.
		var parameters = new Dictionary <string, string>
			{
				{"CallFrom"  , callFrom},
			};
		AnalytiAll.EventManager.LogEvent("OfferShow", parameters);
	}

	public static void OfferClose(string callFrom){
		var parameters = new Dictionary <string, string>
			{
				{"CallFrom"  , callFrom},
			};
		AnalytiAll.EventManager.LogEvent("OfferClose", parameters);
	}

	public static void BeggarTapBuy(){
	}

	//////////////
	// welcome Offer
	/////////////
	public static void WelcomeOfferShow(){
		AnalytiAll.EventManager.LogEvent("WelcomeOfferShow");
	}

	public static void WelcomeOfferCancel(){
		AnalytiAll.EventManager.LogEvent("WelcomeOfferClose");
	}
	
	public static void WelcomeOfferTapBuy(){
	}

	//////////////
	// BlackFriday Offer
	/////////////
	public static void BlackFridayOfferShow(string screenName){
		// The Black Friday events send the caller's screen name under "Screen" rather than a call
		// source.
		var parameters = new Dictionary <string, string>
			{
				{"Screen"  , screenName},
			};
		AnalytiAll.EventManager.LogEvent("BlackFridayOfferShow",parameters);
	}

	public static void BlackFridayOfferCancel(string screenName){
		var parameters = new Dictionary <string, string>
			{
				{"Screen"  , screenName},
			};
		AnalytiAll.EventManager.LogEvent("BlackFridayOfferCancel",parameters);
	}

	public static void BlackFridayOfferTapBuy(string screenName){
		var parameters = new Dictionary <string, string>
			{
				{"Screen"  , screenName},
			};
	}

	////////////
	// LEVEL
	//////////

	public static void Level_Start(){
		// Sends the same four keys as TutorialStart, so level and tutorial sessions can be
		// compared on the same fields.
		var parameters = new Dictionary<string, string>
		{
			{ "Location", GameInfoParser.instance.Locations[GameStats.GetLocation()].name},
			{ "Mission", (GameStats.GetStage(GameStats.GetLocation())+1).ToString()},
			{ "Level"   , (GameStats.GetLevel(GameStats.GetLocation())+1).ToString()},
			{ "Character", GameInfoParser.instance.GetCharacter()[GameStats.GetCharacter()].name}
		};
		AnalytiAll.EventManager.LogEvent("Level_Start", parameters);
	}

	public static void FreeRun_Start(){
		// A free run has no mission or level, so only the location and the selected character are
		// sent.
		var parameters = new Dictionary<string, string>
		{
			{ "Location", GameInfoParser.instance.Locations[GameStats.GetLocation()].name},
			{ "Character", GameInfoParser.instance.GetCharacter()[GameStats.GetCharacter()].name}
		};
		AnalytiAll.EventManager.LogEvent("FreeRun_Start", parameters);
	}

	public static void FreeRun_End(){
		var parameters = new Dictionary<string, string>
		{
			{ "Location", GameInfoParser.instance.Locations[GameStats.GetLocation()].name},
			{ "Character", GameInfoParser.instance.GetCharacter()[GameStats.GetCharacter()].name}
		};
		AnalytiAll.EventManager.LogEvent("FreeRun_End", parameters);
	}

	public static void Level_End(string status, string star, string points){
		// status, star and points pass through unchanged. Location, mission, level and character
		// are read again at call time, so they reflect GameStats as it is when the level ends.
		var parameters = new Dictionary<string, string>
		{
			{ "Location", GameInfoParser.instance.Locations[GameStats.GetLocation()].name},
			{ "Mission", (GameStats.GetStage(GameStats.GetLocation())+1).ToString()},
			{ "Level"   , (GameStats.GetLevel(GameStats.GetLocation())+1).ToString()},
			{ "Character", GameInfoParser.instance.GetCharacter()[GameStats.GetCharacter()].name},
			{ "Result", status},
			{ "Star", star},
			{ "Points", points}
	    };
		AnalytiAll.EventManager.LogEvent("Level_End", parameters);
	}

	public static void Level_End_Button(string buttonName){
		var parameters = new Dictionary<string, string>
		{
			{ "Button", buttonName}
	    };
		AnalytiAll.EventManager.LogEvent("Level_End_Button", parameters);
	}

	/////////////
	// MENU
	////////////
	public static void CharacterScreen_Show(){
		AnalytiAll.EventManager.LogEvent("CharacterScreen_Show");
	}

	public static void CharacterScreen_Close(){
		AnalytiAll.EventManager.LogEvent("CharacterScreen_Close");
	}

	public static void CustomizeScreen_Show(){
		AnalytiAll.EventManager.LogEvent("CustomizeScreen_Show");
	}

	public static void CustomizeScreen_Close(){
		AnalytiAll.EventManager.LogEvent("CustomizeScreen_Close");
	}

	public static void Menu_Choose_Loc(){
		// Reports whatever location GameStats holds at call time, so a call made before the new
		// choice is stored logs the previous location.
		var parameters = new Dictionary<string, string>
		{
			{ "Location"   , GameInfoParser.instance.Locations[GameStats.GetLocation()].name}
		};

		AnalytiAll.EventManager.LogEvent("Menu_Choose_Loc", parameters);
	}

	public static void Menu_Choose_Character(){
		var parameters = new Dictionary<string, string>
		{
			{ "Character"  , GameInfoParser.instance.GetCharacter()[GameStats.GetCharacter()].name}
		};
		AnalytiAll.EventManager.LogEvent("Menu_Choose_Character", parameters);
	}

	public static void Menu_Choose_Character_Buy_Money(){
		var parameters = new Dictionary<string, string>
		{
			{ "Character"  , GameInfoParser.instance.GetCharacter()[GameStats.GetCharacter()].name}
		};
		AnalytiAll.EventManager.LogEvent("Menu_Choose_Character_BuyForMoney", parameters);
	}

	public static void Menu_Choose_Skins(){
		// The skin index is read for the selected character and shifted by one, so skin 0 is sent
		// as "1".
		var parameters = new Dictionary<string, string>
		{
			{ "Character"  , GameInfoParser.instance.GetCharacter()[GameStats.GetCharacter()].name},
			{ "Skin", (GameStats.GetSkin(GameStats.GetCharacter()) + 1).ToString()}
		};
		AnalytiAll.EventManager.LogEvent("Menu_Choose_Skins", parameters);
	}

	public static void Menu_Choose_Skins_Buy_Money(){
		var parameters = new Dictionary<string, string>
		{
			{ "Character"  , GameInfoParser.instance.GetCharacter()[GameStats.GetCharacter()].name},
			{ "Skin", (GameStats.GetSkin(GameStats.GetCharacter()) + 1).ToString()}
		};
		AnalytiAll.EventManager.LogEvent("Menu_Choose_Skins_Buy_Money", parameters);
	}

	//////////////
	//unlock panels
	/////////////
	public static void Menu_Unlock_Stage(int stage){
		// The stage comes from the argument rather than from GameStats, still shifted by one
		// (stage 2 is sent as "3"). The location is still the current one.
		var parameters = new Dictionary<string, string>
		{
			{ "Location"  , GameInfoParser.instance.Locations[GameStats.GetLocation()].name},
			{ "Mission", (stage+1).ToString()}
		};
		AnalytiAll.EventManager.LogEvent("Menu_Unlock_Stage", parameters);
	}

	public static void Menu_Choose_Level(){
		var parameters = new Dictionary<string, string>
		{
			{ "Location"   , GameInfoParser.instance.Locations[GameStats.GetLocation()].name},
			{ "Mission", (GameStats.GetStage(GameStats.GetLocation()) + 1).ToString()},
			{ "Level", (GameStats.GetLevel(GameStats.GetLocation()) + 1).ToString()}
		};

		AnalytiAll.EventManager.LogEvent("Menu_Choose_Level", parameters);
	}

	public static void Menu_Shop(){
		AnalytiAll.EventManager.LogEvent("Menu_Shop");
	}

	public static void Open_Shop(string source){
		// The key is the lower-case "source", unlike the "CallFrom" used by the offer events.
		var parameters = new Dictionary<string, string>
		{
			{ "source",source},
		};

		AnalytiAll.EventManager.LogEvent("Open_Shop", parameters);
	}

	public static void OffersShopButton(){
		AnalytiAll.EventManager.LogEvent("OffersShopButton");
	}

	public static void RespectsPointShopButton(){
		AnalytiAll.EventManager.LogEvent("RespectsPointShopButton");
	}

	public static void Menu_Offer(){
		AnalytiAll.EventManager.LogEvent("Menu_Offer");
	}

	public static void Menu_Settings(){
		AnalytiAll.EventManager.LogEvent("Menu_Settings");
	}

	public static void Menu_FreeCoins(){
		AnalytiAll.EventManager.LogEvent("Menu_FreeCoins");
	}

	public static void Menu_FreeCoins_Turn(string success){
		// success is a string chosen by the caller, not a bool, so its values are whatever text
		// the callers pass.
		var parameters = new Dictionary<string, string>
		{
			{ "Success",success},
		};
		AnalytiAll.EventManager.LogEvent("Menu_FreeCoins_Turn", parameters);
	}
	
	//////////////////
	// SHOP
	//////////////////
	public static void Menu_Shop_Buy(string purchaseName){
		var parameters = new Dictionary<string, string>
		{
			{"Purchase", purchaseName},
		};
	}

	///////////////
	// ADS 
	/////////////
	public static void CrossClick(){
		AnalytiAll.EventManager.LogEvent("CrossClick");
	}

	public static void  Ads_Show(){
		AnalytiAll.EventManager.LogEvent("Ads_Show");
	}

	public static void Ads_Imp(){
		AnalytiAll.EventManager.LogEvent("Ads_Imp");
	}

	public static void  Ads_Close(){
		AnalytiAll.EventManager.LogEvent("Ads_Close");
	}

	public static void  Reward_Show(string callFrom){
		// Only the show event carries a call source; the impression and close events that follow
		// it have no parameters.
		var parameters = new Dictionary<string, string>
			{
				{"callFrom"  , callFrom},
			};
		AnalytiAll.EventManager.LogEvent("Reward_Show", parameters);
	}

	public static void Reward_Imp(){
		AnalytiAll.EventManager.LogEvent("Reward_Imp");
	}

	public static void Reward_Close(){
		AnalytiAll.EventManager.LogEvent("Reward_Close");
	}

	/////////////
	// OFFERS  //
	////////////

	public static void Purchase_Call(string purchaseName, string callFrom){
		// The generic purchase event is always logged first. For the two boots offers a second
		// event follows from IAPbuy, so those purchases produce two events per call.
		var parameters = new Dictionary<string, string>
			{
				{ "Purchase", purchaseName},
				{ "callFrom",callFrom}
			};
		AnalytiAll.EventManager.LogEvent("Purchase_Call", parameters);

		//After Call
		if(purchaseName == GameStats.bootsOfferID || purchaseName == GameStats.expensiveBootsOfferID){
				IAPbuy(callFrom);
		}

	}

	public static void Purchase_Fail(string purchaseName, string callFrom, string fail){
		var parameters = new Dictionary<string, string>
			{
				{ "Purchase",purchaseName},
				{ "callFrom",callFrom},
				{ "Fail",(fail)}
			};
		AnalytiAll.EventManager.LogEvent("Purchase_Fail", parameters);

		if(purchaseName == GameStats.bootsOfferID || purchaseName == GameStats.expensiveBootsOfferID){
			// fail must be the text of a PurchaseFailureReason value. Only the exact
			// "UserCancelled" name counts as a cancel, and any other string, null included, is
			// reported as an error.
			if(fail == UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled.ToString()){
				IAPcancel(callFrom);
			}else{
				IAPerror(callFrom);
			}
		}
			
	}

	public static void Purchase_Success(string purchaseName, string callFrom){
		var parameters = new Dictionary<string, string>
			{
				{ "Purchase", purchaseName},
				{ "callFrom",callFrom}
			};
		AnalytiAll.EventManager.LogEvent("Purchase_Success", parameters);

		// A success also goes to IAPsuccess for the boots offers, which completes the buy, cancel,
		// error and success set of events for them.
		if(purchaseName == GameStats.bootsOfferID || purchaseName == GameStats.expensiveBootsOfferID){
			IAPsuccess(callFrom);
		}
	}

	///////////////
	// Subscribe //
	//////////////

	public static void Restore_Purchase(){
		AnalytiAll.EventManager.LogEvent("Restore_purchase");
	}

	//////////////////
	// BUY THRU ADS //
	//////////////////

	public static void BuyAdsForRespect(){
		AnalytiAll.EventManager.LogEvent("BuyAdsForRespect");
	}
	
	////////////////////////
	// FULL SCREEN OFFERS AND IAP with config version
	///////////////////////

	public static void FullScreenOfferShow()
	{
		// The count and source are read from static GameStats fields at call time. The config
		// version lets the event be tied to the offers configuration loaded by GccParser.
		var parameters = new Dictionary <string, string>
		{
			{"countInSession"  , GameStats.CountInSession.ToString()},
			{"source", GameStats.sourceFullScreenOffer},
			{"version_config", GccParser.Instance.OffersVersion}
		};
		AnalytiAll.EventManager.LogEvent("offerShow", parameters);
	}
	
	public static void FullScreenOfferClose()
	{
		var parameters = new Dictionary <string, string>
		{
			{"version_config", GccParser.Instance.OffersVersion}
		};
		AnalytiAll.EventManager.LogEvent("offerClose", parameters);
	}
	
	/// <summary>
	/// The caller's callFrom is sent under "source", next to the offers config version.
	/// Purchase_Call, Purchase_Fail and Purchase_Success call these methods for the boots offers.
	/// </summary>
	public static void IAPbuy(string callFrom)
	{
		var parameters = new Dictionary <string, string>
		{
			{"source", callFrom},
			{"version_config", GccParser.Instance.OffersVersion}
		};
		// Event names in this group contain dots and are lower case, unlike the underscore names
		// used above.
		AnalytiAll.EventManager.LogEvent("IAP.buy", parameters);
	}
	
	public static void IAPcancel(string callFrom)
	{
		var parameters = new Dictionary <string, string>
		{
			{"source", callFrom},
			{"version_config", GccParser.Instance.OffersVersion}
		};
		AnalytiAll.EventManager.LogEvent("IAP.buy.cancel", parameters);
	}
	
	public static void IAPerror(string callFrom)
	{
		var parameters = new Dictionary <string, string>
		{
			{"source", callFrom},
			{"version_config", GccParser.Instance.OffersVersion}
		};
		AnalytiAll.EventManager.LogEvent("IAP.buy.error", parameters);
	}
	
	public static void IAPsuccess(string callFrom)
	{
		var parameters = new Dictionary <string, string>
		{
			{"source", callFrom},
			{"version_config", GccParser.Instance.OffersVersion}
		};
		AnalytiAll.EventManager.LogEvent("IAP.buy.success", parameters);
	}
}
