using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static accessors for game state. Most values are persisted under string keys built by joining
/// fixed prefixes with ids. A few values live only in static fields, so they reset whenever the app
/// restarts. Changing any key text makes the values already saved under the old key unreachable.
/// </summary>
public class GameStats
{
	/// <summary>
	/// RespectReview raises this with the money amount. Because the event is static, a subscriber
	/// stays referenced until it unsubscribes.
	/// </summary>
	public static event GameStats.ReviewRespectInformationDelegate ReviewRespectInformationEvent;

	public static bool GetSelectedTutorial()
	{
		// True only when the current location, its stage and its level are all 0. All three
		// getters default to 0, so with nothing stored yet this returns true.
		return GameStats.GetLocation() == 0 && GameStats.GetStage(GameStats.GetLocation()) == 0 && GameStats.GetLevel(GameStats.GetLocation()) == 0;
	}

	public static void RespectReview(int money)
	{
		// The null check is needed because invoking an event with no subscribers would throw a
		// NullReferenceException.
		if (GameStats.ReviewRespectInformationEvent != null)
		{
			GameStats.ReviewRespectInformationEvent(money);
		}
	}

	/// <summary>
	/// The backing field is set to DateTime.UtcNow at type initialization and is never persisted,
	/// so each run starts from that moment.
	/// </summary>
	public static DateTime TimerForBottomBanner
	{
		get
		{
			return GameStats.timerForBottomBanner;
		}
		set
		{
			GameStats.timerForBottomBanner = value;
		}
	}

	public static DateTime TimerForAllBanner
	{
		get
		{
			return GameStats.timerForAllBanner;
		}
		set
		{
			GameStats.timerForAllBanner = value;
		}
	}

	public static DateTime TimerForDisableCommercialReady
	{
		get
		{
			return GameStats.timerForDisableCommercialReady;
		}
		set
		{
			GameStats.timerForDisableCommercialReady = value;
		}
	}

	public static void SetVersion(int version, bool ready)
	{
		// The key is "Version" plus the number, so version 3 writes "Version3". GetVersion treats
		// only a stored 1 as true, and a missing key reads as false.
		PlayerPrefsHelper.SetInt("Version" + version, (!ready) ? 0 : 1);
	}

	public static bool GetVersion(int version)
	{
		return PlayerPrefsHelper.GetInt("Version" + version, 0) == 1;
	}

	public static void SetFirstBeggar(bool ready)
	{
		PlayerPrefsHelper.SetInt("FirstBeggar", (!ready) ? 0 : 1);
	}

	/// <summary>
	/// Writes a raw id under the same key as the bool overload. GetFirstBeggar is true only when
	/// the stored value is 1, so any other id reads as false.
	/// </summary>
	public static void SetFirstBeggar(int id)
	{
		PlayerPrefsHelper.SetInt("FirstBeggar", id);
	}

	public static bool GetFirstBeggar()
	{
		// The default of 1 makes this true before anything has been stored.
		return PlayerPrefsHelper.GetInt("FirstBeggar", 1) == 1;
	}

	public static void SetStarForLevel(int location, int stage, int level, int star)
	{
		// Location 1, stage 2, level 3 gives the key "Complete Location = 1 Stage = 2 Level = 3".
		// GetStarForLevel must build the identical string, and it falls back to 0 stars when the
		// key is absent.
		PlayerPrefsHelper.SetInt(string.Concat(new object[]
		{
			"Complete Location = ",
			location,
			" Stage = ",
			stage,
			" Level = ",
			level
		}), star);
	}

	public static int GetStarForLevel(int location, int stage, int level)
	{
		return PlayerPrefsHelper.GetInt(string.Concat(new object[]
		{
			"Complete Location = ",
			location,
			" Stage = ",
			stage,
			" Level = ",
			level
		}), 0);
	}

	public static void SetLocation(int location)
	{
		PlayerPrefsHelper.SetInt("CurrentLocation", location);
	}

	public static int GetLocation()
	{
		return PlayerPrefsHelper.GetInt("CurrentLocation", 0);
	}

	public static void SetCharacter(int character)
	{
		PlayerPrefsHelper.SetInt("ChosenCharacter", character);
	}

    public static bool GetNewBeggar()
    {
        return PlayerPrefsHelper.GetInt("NewBeggar", 0) == 1;
    }

    public static void ChangeBeggar()
    {
        // Flips NewBeggar between 0 and 1. Any value other than 1, including a missing key, counts
        // as 0 and becomes 1.
        if (GetNewBeggar())
        {
            PlayerPrefsHelper.SetInt("NewBeggar", 0);
        }
        else
        {
            PlayerPrefsHelper.SetInt("NewBeggar", 1);

        }
    }    
    public static void ChangeBeggar(int beggar)
    {
            // Stores the value as given, but GetNewBeggar reports true only for 1.
            PlayerPrefsHelper.SetInt("NewBeggar", beggar);
    }

    public static int GetCharacter()
	{
		// While tryCharacterActive is set, the in-memory tryCharacter replaces the stored choice.
		// ChosenCharacter itself is left unchanged, and SetCharacter still writes it.
		if (GameStats.tryCharacterActive)
		{
			return GameStats.tryCharacter;
		}
		return PlayerPrefsHelper.GetInt("ChosenCharacter", 0);
	}

	public static void SetUpdateData(int character, CharacterData characterData, int newValue)
	{
		// Character 2 with an enum member named X gives the key "Character2DataX". Renaming an
		// enum member changes the key, so values saved under the old name are no longer read.
		PlayerPrefsHelper.SetInt(string.Concat(new object[]
		{
			"Character",
			character,
			"Data",
			characterData.ToString()
		}), newValue);
	}

	public static int GetUpdateData(int character, CharacterData characterData)
	{
		return PlayerPrefsHelper.GetInt(string.Concat(new object[]
		{
			"Character",
			character,
			"Data",
			characterData.ToString()
		}), 0);
	}

	public static DateTime GetStartWelcomeOfferDate()
	{
		// Parses the text written by SetStartWelcomeOfferDate. DateTime.ToString and
		// DateTime.Parse both follow the current culture, so a stored value parses back only when
		// the culture matches.
		if (GameStats.HasStartWelcomeOfferDate())
		{
			return DateTime.Parse(PlayerPrefs.GetString("StartWelcomeOfferDate"));
		}
		// A missing key yields the current UTC time, which looks the same as a real value. Callers
		// that need to tell the two apart should call HasStartWelcomeOfferDate first.
		return DateTime.UtcNow;
	}

	public static void SetStartWelcomeOfferDate(DateTime newDateTime)
	{
		PlayerPrefs.SetString("StartWelcomeOfferDate", newDateTime.ToString());
	}

	public static bool HasStartWelcomeOfferDate()
	{
		return PlayerPrefs.HasKey("StartWelcomeOfferDate");
	}

	public static DateTime GetEndWelcomeOfferDate()
	{
		if (GameStats.HasEndWelcomeOfferDate())
		{
			return DateTime.Parse(PlayerPrefs.GetString("EndWelcomeOfferDate"));
		}
		return DateTime.UtcNow;
	}

	public static void SetEndWelcomeOfferDate(DateTime newDateTime)
	{
		PlayerPrefs.SetString("EndWelcomeOfferDate", newDateTime.ToString());
	}

	public static bool HasEndWelcomeOfferDate()
	{
		return PlayerPrefs.HasKey("EndWelcomeOfferDate");
	}

	public static void AddShowTryCharacter()
	{
		// Reads the counter, then stores it plus one. Starting from the default 0, the first call
		// stores 1.
		PlayerPrefsHelper.SetInt("ShowTryCharacterPanel", GameStats.GetShowTryCharacter() + 1);
	}

	public static int GetShowTryCharacter()
	{
		return PlayerPrefsHelper.GetInt("ShowTryCharacterPanel", 0);
	}

	public static void SetBoughtWithShowTryCharacter(bool value)
	{
		PlayerPrefsHelper.SetInt("BoughtWithShowTryCharacter", (!value) ? 0 : 1);
	}

	public static bool GetBoughtWithShowTryCharacter()
	{
		return PlayerPrefsHelper.GetInt("BoughtWithShowTryCharacter", 0) == 1;
	}

	public static void SetSelectCharacter(int character)
	{
		PlayerPrefsHelper.SetInt("SelectCharacter", character);
	}

	public static int GetSelectCharacter()
	{
		return PlayerPrefsHelper.GetInt("SelectCharacter", 0);
	}

	public static void SetSelectLocation(int location)
	{
		PlayerPrefsHelper.SetInt("SelectLocation", location);
	}

	public static int GetSelectLocation()
	{
		return PlayerPrefsHelper.GetInt("SelectLocation", 0);
	}

	public static void SetSkin(int character, int skin)
	{
		PlayerPrefsHelper.SetInt("Skin_Character" + character, skin);
	}

	public static int GetSkin(int character)
	{
		return PlayerPrefsHelper.GetInt("Skin_Character" + character, 0);
	}

	public static void SetSelectSkin(int character, int skin)
	{
		PlayerPrefsHelper.SetInt("SelectSkin_Character" + character, skin);
	}

	public static int GetSelectSkin(int character)
	{
		return PlayerPrefsHelper.GetInt("SelectSkin_Character" + character, 0);
	}

	public static void SetProfileLevel(int level)
	{
		PlayerPrefsHelper.SetInt("ProfileLevel", level);
	}

	public static int GetProfileLevel()
	{
		return PlayerPrefsHelper.GetInt("ProfileLevel", 1);
	}

	public static void SetSkillPoint(int point)
	{
		PlayerPrefsHelper.SetInt("SkillPoint", point);
	}

	public static int GetSkillPoint()
	{
		return PlayerPrefsHelper.GetInt("SkillPoint", 0);
	}

	public static void SetProfileExp(int exp)
	{
		PlayerPrefsHelper.SetInt("ProfileExperience", exp);
	}

	public static int GetProfileExp()
	{
		return PlayerPrefsHelper.GetInt("ProfileExperience", 0);
	}

	public static void SetRespect(int point)
	{
		// Keeps the stored value between 0 and 99999999, at most eight digits. For example, -50 is
		// stored as 0 and 123456789 is stored as 99999999.
		point = Mathf.Clamp(point, 0, 99999999);
		PlayerPrefsHelper.SetInt("PayScores", point);
	}

	public static int GetRespect()
	{
		return PlayerPrefsHelper.GetInt("PayScores", 0);
	}

	public static string RespectTextFormat(string value)
	{
		// Builds Unity rich text in which each leading '0' is wrapped in grey color tags and every
		// other character is copied unchanged. "00120" becomes
		// "<color=grey>0</color><color=grey>0</color>120". An all-zero string greys every
		// character, an empty string returns empty, and a null value throws on Length.
		string text = string.Empty;
		bool pastLeadingZeros = false;
		for (int i = 0; i < value.Length; i++)
		{
			if (value[i] != '0')
			{
				if (!pastLeadingZeros)
				{
					// The flag flips at the first non-zero character, so zeros after it, like the
					// last one in "00120", stay plain.
					pastLeadingZeros = true;
				}
				text += value[i];
			}
			else if (!pastLeadingZeros)
			{
				text += "<color=grey>" + value[i] + "</color>";
			}
			else
			{
				text += value[i];
			}
		}
		return text;
	}

	public static void SetBoughtCharacter(int character, bool bought)
	{
		// Marks the default skin 0 as bought before writing the character's own flag.
		GameStats.SetBoughtSkin(character, 0, true);
		PlayerPrefsHelper.SetInt("Character" + character + "Bought", (!bought) ? 0 : 1);
	}

	public static bool GetBoughtCharacter(int character)
	{
		// True if either skin 0 is bought or the "Character{n}Bought" flag is 1.
		return GameStats.GetBoughtSkin(character, 0) || PlayerPrefsHelper.GetInt("Character" + character + "Bought", 0) == 1;
	}

	public static void SetBoughtSkin(int character, int skin, bool bought)
	{
		// Writes only the key ending in "Bought2". GetBoughtSkin also accepts a 1 under the same
		// key ending in "Bought", so a value under either key counts.
		PlayerPrefsHelper.SetInt(string.Concat(new object[]
		{
			"Character",
			character,
			"Skin",
			skin,
			"Bought2"
		}), (!bought) ? 0 : 1);
	}

	public static bool GetBoughtSkin(int character, int skin)
	{
		return PlayerPrefsHelper.GetInt(string.Concat(new object[]
		{
			"Character",
			character,
			"Skin",
			skin,
			"Bought2"
		}), 0) == 1 || PlayerPrefsHelper.GetInt(string.Concat(new object[]
		{
			"Character",
			character,
			"Skin",
			skin,
			"Bought"
		}), 0) == 1;
	}

	public static void SetBoughtStage(int location, int stage, bool bought)
	{
		// Location 1, stage 2 gives the key "Location1Stage2Bought", and a missing key reads as
		// not bought.
		PlayerPrefsHelper.SetInt(string.Concat(new object[]
		{
			"Location",
			location,
			"Stage",
			stage,
			"Bought"
		}), (!bought) ? 0 : 1);
	}

	public static bool GetBoughtStage(int location, int stage)
	{
		return PlayerPrefsHelper.GetInt(string.Concat(new object[]
		{
			"Location",
			location,
			"Stage",
			stage,
			"Bought"
		}), 0) == 1;
	}

	public static void SetSelectStage(int location, int stage)
	{
		// "Location1SelectStage" is a separate key from the "Location1Stage" written by SetStage,
		// so the selected stage and the current stage are stored independently per location.
		PlayerPrefsHelper.SetInt("Location" + location + "SelectStage", stage);
	}

	public static int GetSelectStage(int location)
	{
		return PlayerPrefsHelper.GetInt("Location" + location + "SelectStage", 0);
	}

	public static void SetStage(int location, int stage)
	{
		PlayerPrefsHelper.SetInt("Location" + location + "Stage", stage);
	}

	public static int GetStage(int location)
	{
		return PlayerPrefsHelper.GetInt("Location" + location + "Stage", 0);
	}

	public static void SetIsSelectedLevel(int location, bool selected)
	{
		PlayerPrefsHelper.SetInt("Location" + location + "isSelectedLevel", (!selected) ? 0 : 1);
	}

	public static void SetSelectLevel(int location, int level)
	{
		PlayerPrefsHelper.SetInt("Location" + location + "SelectLevel", level);
	}

	public static int GetSelectLevel(int location)
	{
		return PlayerPrefsHelper.GetInt("Location" + location + "SelectLevel", 0);
	}

	public static void SetLevel(int location, int level)
	{
		PlayerPrefsHelper.SetInt("Location" + location + "Level", level);
	}

	public static int GetLevel(int location)
	{
		return PlayerPrefsHelper.GetInt("Location" + location + "Level", 0);
	}

	public static bool GetIsSelectedLevel(int location)
	{
		// The default of 1 makes this true for a location where nothing was ever stored, unlike
		// the other flags here, which default to false.
		return PlayerPrefsHelper.GetInt("Location" + location + "isSelectedLevel", 1) == 1;
	}

	public static void SetAvailableLevel(int location, int stage, int level, bool available)
	{
		// Location 0, stage 1, level 2 gives the key "Location0Stage1Level2Available".
		PlayerPrefsHelper.SetInt(string.Concat(new object[]
		{
			"Location",
			location,
			"Stage",
			stage,
			"Level",
			level,
			"Available"
		}), (!available) ? 0 : 1);
	}

	public static bool GetAvailableLevel(int location, int stage, int level)
	{
		return PlayerPrefsHelper.GetInt(string.Concat(new object[]
		{
			"Location",
			location,
			"Stage",
			stage,
			"Level",
			level,
			"Available"
		}), 0) == 1;
	}

	public static void SetFreeRunMode(bool value)
	{
		// Calls Unity PlayerPrefs directly, and GetFreeRunMode reads the same key with a default
		// of 0.
		PlayerPrefs.SetInt("FreeRunMode", (!value) ? 0 : 1);
	}

	public static bool GetFreeRunMode()
	{
		return PlayerPrefs.GetInt("FreeRunMode", 0) == 1;
	}

	public static void SetBoughtNoAds(bool bought)
	{
		PlayerPrefs.SetInt("NoAds", (!bought) ? 0 : 1);
	}

	public static bool GetBoughtNoAds()
	{
		return PlayerPrefsHelper.GetInt("NoAds", 0) == 1;
	}

	public static void SetBoughtExp(bool bought)
	{
		// Stores 2 when bought and 1 otherwise. GetBoughtExp checks for 2, and its default of 1
		// means false.
		PlayerPrefsHelper.SetInt("factorExperienceInapp", (!bought) ? 1 : 2);
	}

	public static bool GetBoughtExp()
	{
		return PlayerPrefsHelper.GetInt("factorExperienceInapp", 1) == 2;
	}

	public static void SetBoughtCoin(bool bought)
	{
		// Uses the same 1/2 encoding as SetBoughtExp under its own key.
		PlayerPrefsHelper.SetInt("factorMoneyInapp", (!bought) ? 1 : 2);
	}

	public static bool GetBoughtCoin()
	{
		return PlayerPrefsHelper.GetInt("factorMoneyInapp", 1) == 2;
	}

	public static void SetBoughtSkins(bool bought)
	{
		PlayerPrefsHelper.SetInt("Skins_Bought", (!bought) ? 0 : 1);
	}

	public static bool GetBoughtSkins()
	{
		return PlayerPrefsHelper.GetInt("Skins_Bought", 0) == 1;
	}

	public static float GetMusicVolume()
	{
		// Defaults when nothing is stored: music 0.5, sound 1, and 0.5 for each sensitivity axis.
		return PlayerPrefsHelper.GetFloat("music_vol", 0.5f);
	}

	public static float GetSoundVolume()
	{
		return PlayerPrefsHelper.GetFloat("sound_vol", 1f);
	}

	public static float GetSensitivityXVolume()
	{
		return PlayerPrefsHelper.GetFloat("sensivityX_vol", 0.5f);
	}

	public static float GetSensitivityYVolume()
	{
		return PlayerPrefsHelper.GetFloat("sensivityY_vol", 0.5f);
	}

	public static void SetMusicVolume(float value)
	{
		PlayerPrefsHelper.SetFloat("music_vol", value);
	}

	public static void SetSoundVolume(float value)
	{
		PlayerPrefsHelper.SetFloat("sound_vol", value);
	}

	public static void SetSensitivityXVolume(float value)
	{
		PlayerPrefsHelper.SetFloat("sensivityX_vol", value);
	}

	public static void SetSensitivityYVolume(float value)
	{
		PlayerPrefsHelper.SetFloat("sensivityY_vol", value);
	}

	public static void AddBoughtPurchase(string purchaseID)
	{
		// Keeps a count per purchase id under "BoughtPurchase" plus the id. Each call adds one to
		// the stored count, which defaults to 0.
		PlayerPrefsHelper.SetInt("BoughtPurchase" + purchaseID, GameStats.GetBoughtPurchase(purchaseID) + 1);
	}

	public static int GetBoughtPurchase(string purchaseID)
	{
		return PlayerPrefsHelper.GetInt("BoughtPurchase" + purchaseID, 0);
	}

	public static bool PurchaseSuccess(List<string> purchaseID)
	{
		// Returns true as soon as any id has a count above 0. An empty list returns false, and a
		// null list throws on Count.
		for (int i = 0; i < purchaseID.Count; i++)
		{
			if (GameStats.GetBoughtPurchase(purchaseID[i]) > 0)
			{
				return true;
			}
		}
		return false;
	}

	public static bool BoughtBoots
	{
		get
		{
			return PlayerPrefsHelper.GetBool("BootsBought");
		}
		set
		{
			PlayerPrefsHelper.SetBool("BootsBought", value);
		}
	}

	public static bool GetFirstLaunch()
	{
		// The encoding is inverted: a stored 0 means this is the first launch. The default is 0,
		// so this is true until SetFirstLaunch(false) stores 1.
		return PlayerPrefsHelper.GetInt("FirstLaunch", 0) == 0;
	}

	public static void SetFirstLaunch(bool value)
	{
		PlayerPrefsHelper.SetInt("FirstLaunch", (!value) ? 1 : 0);
	}

	public static bool GetTutorialComplete()
	{
		return PlayerPrefsHelper.GetInt("TutorialComplete", 0) == 1;
	}

	public static void SetTutorialComplete(bool value)
	{
		PlayerPrefsHelper.SetInt("TutorialComplete", (!value) ? 0 : 1);
	}

	public static void SetTutorialStage(int value)
	{
		// Kept only in a static field and never persisted, so it returns to 0 on each run.
		GameStats.tutotialStage = value;
	}

	public static int GetTutorialStage()
	{
		return GameStats.tutotialStage;
	}

	public static float GetPlayerCurrentCheckPoint()
	{
		return PlayerPrefsHelper.GetFloat("PlayerCurrentCheckPoint", 0f);
	}

	public static void SetPlayerCurrentCheckPoint(float value)
	{
		PlayerPrefsHelper.SetFloat("PlayerCurrentCheckPoint", value);
	}

	public static float GetEnemyCurrentCheckPoint()
	{
		return PlayerPrefsHelper.GetFloat("EnemyCurrentCheckPoint", 0f);
	}

	public static void SetEnemyCurrentCheckPoint(float value)
	{
		PlayerPrefsHelper.SetFloat("EnemyCurrentCheckPoint", value);
	}

	public static void SetCurrentTimeFromLevel(int location, int stage, int level, float currentTime)
	{
		// Location 1, stage 2, level 3 gives the key "Current Time in 1location, 2stage, 3level".
		// The getter must build the same text.
		PlayerPrefsHelper.SetFloat(string.Concat(new object[]
		{
			"Current Time in ",
			location,
			"location, ",
			stage,
			"stage, ",
			level,
			"level"
		}), currentTime);
	}

	public static float GetCurrentTimeFromLevel(int location, int stage, int level)
	{
		return PlayerPrefsHelper.GetFloat(string.Concat(new object[]
		{
			"Current Time in ",
			location,
			"location, ",
			stage,
			"stage, ",
			level,
			"level"
		}), 0f);
	}

	public static void SetCurrentDifferenceFromLevel(int location, int stage, int level, float currentDifference)
	{
		// The "Current Difference in " prefix keeps these keys apart from the time keys for the
		// same level.
		PlayerPrefsHelper.SetFloat(string.Concat(new object[]
		{
			"Current Difference in ",
			location,
			"location, ",
			stage,
			"stage, ",
			level,
			"level"
		}), currentDifference);
	}

	public static float GetCurrentDifferenceFromLevel(int location, int stage, int level)
	{
		return PlayerPrefsHelper.GetFloat(string.Concat(new object[]
		{
			"Current Difference in ",
			location,
			"location, ",
			stage,
			"stage, ",
			level,
			"level"
		}), 0f);
	}

	public static void SetFirstShowOfferBlackFriday(bool isShow)
	{
		if (isShow)
		{
			PlayerPrefs.SetInt("FirstShowOfferOfBlackFriday", 1);
		}
		else
		{
			PlayerPrefs.SetInt("FirstShowOfferOfBlackFriday", 0);
		}
	}

	public static bool GetFirstShowOfferOfBlackFriday()
	{
		bool result = false;
		// Any non-zero value stored under the key counts as shown.
		if (PlayerPrefs.GetInt("FirstShowOfferOfBlackFriday", 0) == 0)
		{
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	public static void SetNumberPageOfBlackFriday(int page)
	{
		PlayerPrefsHelper.SetInt("NumberPageOfBlackFriday", page);
	}

	public static int GetNumberPageOfBlackFriday()
	{
		return PlayerPrefsHelper.GetInt("NumberPageOfBlackFriday", 0);
	}

	public static int Session
	{
		get
		{
			// The session number is persisted under "Session" and reads 0 until something is
			// stored.
			return PlayerPrefsHelper.GetInt("Session", 0);
		}
		set
		{
			PlayerPrefsHelper.SetInt("Session", value);
		}
	}

	public static string VipID = "alltraceurs";

	public static string startOfferID = "startOffer";

	public static string expensiveBootsOfferID = "sneakersExpensive";

	public static string bootsOfferID = "sneakers";

	public static string noAdsID = "no_ads";

	public static string small_gold_packID = "small_gold_pack";

	public static string medium_gold_packID = "medium_gold_pack";

	public static string large_gold_packID = "large_gold_pack";

	/// <summary>
	/// GetCharacter returns tryCharacter only while tryCharacterActive is true. Both fields live in
	/// memory only and reset on each run.
	/// </summary>
	public static int tryCharacter = 0;

	public static bool tryCharacterActive = false;

	public static int tryGame = 0;

	public static bool inMenu = false;

	public static int NumberOfShopSubPanel = 0;

	/// <summary>
	/// Backs SetTutorialStage and GetTutorialStage.
	/// </summary>
	private static int tutotialStage;

	/// <summary>
	/// These three timers are initialized when the type is first used and back the Timer properties
	/// above.
	/// </summary>
	private static DateTime timerForBottomBanner = DateTime.UtcNow;

	private static DateTime timerForAllBanner = DateTime.UtcNow;

	private static DateTime timerForDisableCommercialReady = DateTime.UtcNow;

	/// <summary>
	/// Fresh instances are created at type initialization and shared through these static fields.
	/// </summary>
	public static BonusUpSettings currentBonusUpSettings = new BonusUpSettings();

	public static BonusDownSettings currentBonusDownSettings = new BonusDownSettings();

	public static int CountInSession = 0;

	public static string sourceFullScreenOffer = string.Empty;

	public static bool fullScreenFromButton = false;

	/// <summary>
	/// Signature for ReviewRespectInformationEvent, which RespectReview invokes with the money
	/// amount.
	/// </summary>
	public delegate void ReviewRespectInformationDelegate(int money);
}
[Serializable]
public class LevelsInfo : ScriptableObject
{
	public GameMode gameMode;

	public TimerSettings timerSettings;

	public PointSettings pointSettings;

	public EnemySettings enemySettings;
}
[Serializable]
public class LocationsInfo : ScriptableObject
{
	public string name;

	public string key;

	public Sprite icon;

	public Sprite sign;

	public Sprite locationActive;

	public Sprite locationNotActive;

	public LocationStatus status;

	public string discriptionNotAvailable;

	public string discriptionVip;

	public FreeRunInfo freeRunInfo;

	/// <summary>
	/// Initialized to an empty list, so a location without missions has zero entries instead of
	/// null.
	/// </summary>
	public List<MissionsInfo> missionsInfo = new List<MissionsInfo>();
}
[Serializable]
public class FreeRunInfo
{
	public bool active;

	public LevelsInfo levelInfo;
}
[Serializable]
public class MissionsInfo : ScriptableObject
{
	public int starPrice;

	public int respectPrice;

	/// <summary>
	/// Initialized to an empty list, so a mission without levels has zero entries instead of null.
	/// </summary>
	public List<LevelsInfo> levelsInfo = new List<LevelsInfo>();
}
[ExecuteInEditMode]
public class LadderBound : MonoBehaviour
{
	private void OnEnable()
	{
		// ChangePosition runs only from here, so edits to the serialized bound values take effect
		// the next time the component is enabled.
		this.ChangePosition();
	}

	private void ChangePosition()
	{
		// A bound with no Transform assigned is skipped entirely. Unity's overloaded equality also
		// treats a destroyed object as null.
		if (this.topBound.GetBound() != null)
		{
			if (this.topBound.GetActive())
			{
				this.topBound.GetBound().gameObject.SetActive(true);
				// Vector3.up times position sets x and z to 0, so a position of 0.6 places the
				// bound at local (0, 0.6, 0) and drops any horizontal offset.
				this.topBound.GetBound().transform.localPosition = Vector3.up * this.topBound.GetPosition();
				this.topBound.GetBound().transform.localScale = this.topBound.GetScale();
			}
			else
			{
				// An inactive bound is hidden rather than moved, and its last transform is kept.
				this.topBound.GetBound().gameObject.SetActive(false);
			}
		}
		// The bottom bound follows the same steps as the top bound, using its own settings.
		if (this.bottomBound.GetBound() != null)
		{
			if (this.bottomBound.GetActive())
			{
				this.bottomBound.GetBound().gameObject.SetActive(true);
				this.bottomBound.GetBound().transform.localPosition = Vector3.up * this.bottomBound.GetPosition();
				this.bottomBound.GetBound().transform.localScale = this.bottomBound.GetScale();
			}
			else
			{
				this.bottomBound.GetBound().gameObject.SetActive(false);
			}
		}
	}

	[Header("Top Bound")]
	[Space(5f)]
	[SerializeField]
	private LadderBound.Bound topBound;

	[Space(10f)]
	[Header("Bottom Bound")]
	[Space(5f)]
	[SerializeField]
	private LadderBound.Bound bottomBound;

	[Serializable]
	public class Bound
	{
		public bool GetActive()
		{
			return this.active;
		}

		public Transform GetBound()
		{
			return this.bound;
		}

		public float GetPosition()
		{
			return this.position;
		}

		public Vector3 GetScale()
		{
			return this.scale;
		}

		[SerializeField]
		private Transform bound;

		[SerializeField]
		private bool active = true;

		[SerializeField]
		[Range(-5f, 5f)]
		private float position = 0.6f;

		[SerializeField]
		private Vector3 scale = new Vector3(2f, 0.04f, 2f);
	}
}
public class GCCInformation : ScriptableObject
{
	public OffersSettings offersSettings = new OffersSettings();

	public ConfigurationsSettings configurationsSettings = new ConfigurationsSettings();
}
[Serializable]
public class OffersSettings
{
	public AdsSettings adsSettings = new AdsSettings();

	public SmallBannerSettings smallBannerSettings = new SmallBannerSettings();

	public WelcomeOfferSettings welcomeOfferSettings = new WelcomeOfferSettings();

	public OfferSettings offerSettings = new OfferSettings();

	public OfferMenuSettings offerMenuSettings = new OfferMenuSettings();
}
[Serializable]
public class ConfigurationsSettings
{
	public InAppSettings inAppSettings = new InAppSettings();

	public List<ObjectPriceSettings> missionsPriceSettings = new List<ObjectPriceSettings>();

	public List<ObjectPriceSettings> charactersPriceSettings = new List<ObjectPriceSettings>();

	/// <summary>
	/// Each entry pairs a game mode with a list of integer respect values.
	/// </summary>
	public List<ModeRespectSettings> respectsForGameSettings = new List<ModeRespectSettings>();
}
[Serializable]
public class AdsSettings
{
	public bool activity = true;

	public float appearing;

	public float period = 45f;

	public bool onlyCommercial;

	public float commercialOnlyDisableTime = 90f;

	/// <summary>
	/// Each entry pairs a language string with the text value for that language.
	/// </summary>
	public List<ButtonTextSettings> buttonText = new List<ButtonTextSettings>();
}
[Serializable]
public class SmallBannerSettings
{
	public bool activity = true;

	public float appearing = 180f;
}
[Serializable]
public class WelcomeOfferSettings
{
	public PersonalOfferSettings staticOfferSettings = new PersonalOfferSettings();

	public bool showPrice = true;

	public List<ButtonTextSettings> buttonText = new List<ButtonTextSettings>();
}
[Serializable]
public class PersonalOfferSettings
{
	public bool activity = true;

	public float crossAppearing;
}
[Serializable]
public class OfferSettings
{
	public PersonalOfferSettings staticOfferSettings = new PersonalOfferSettings();

	public PersonalOfferSettings carouselOfferSettings = new PersonalOfferSettings();

	public bool showPrice = true;

	public bool initShopForShowOffer = true;

	public List<ButtonTextSettings> buttonText = new List<ButtonTextSettings>();
}
[Serializable]
public class OfferMenuSettings
{
	public bool showPrice = true;

	public List<ButtonTextSettings> buttonText = new List<ButtonTextSettings>();
}
[Serializable]
public class ButtonTextSettings
{
	public string language;

	public string value;
}
[Serializable]
public class InAppSettings
{
	/// <summary>
	/// Default integer amounts for the three packs, which the inspector can override.
	/// </summary>
	public int largePack = 25000;

	public int mediumPack = 10000;

	public int smallPack = 5000;
}
[Serializable]
public class ObjectPriceSettings
{
	public string objName;

	public List<int> price = new List<int>();
}
[Serializable]
public class ModeRespectSettings
{
	public GameMode modeName;

	public List<int> respect = new List<int>();
}
