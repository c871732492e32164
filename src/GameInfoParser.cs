/*
 * Provides one lookup point over a configured GameInfo object, which holds locations with their
 * stages (missionsInfo) and levels, characters and their characteristics, skins, game modes and
 * progression settings. Each query walks the relevant list, matching by index or enum type, and
 * combines the fixed configuration with the player's saved progress read through GameStats: earned
 * stars, upgrades, purchases and respect. When enabled, the object survives scene loads, publishes
 * itself through the static instance field and seeds the starting unlocks, so callers can only use
 * instance after that. It also carries the win flag and star count of the current game from the
 * code that sets them to the code that reads them. Star thresholds, prices and experience amounts
 * are all computed from values in gameInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameInfoParser : MonoBehaviour
{
    /// <summary>
    /// Configuration source for every query below; none of the methods check it for null, so it
    /// must be assigned before OnEnable runs InitInformation.
    /// </summary>
    public GameInfo gameInfo;
    /// <summary>
    /// Holds the most recently enabled parser and is cleared by OnDisable, so it is null before the
    /// first enable and after the object is disabled.
    /// </summary>
    public static GameInfoParser instance;

    /// <summary>
    /// Result of the current game, kept here so it outlives the scene change between playing and
    /// showing results; it is only changed through SetCurrentWin.
    /// </summary>
    private bool win;
    /// <summary>
    /// Star count of the current game, stored as given; SetCurrentStar applies no range check.
    /// </summary>
    private int star;

    public void SetCurrentWin(bool value)
    {
        win = value;
    }

    public void SetCurrentStar(int value)
    {
        star = value;
    }

    public bool GetCurrentWin()
    {
        return win;
    }

    public int GetCurrentStar()
    {
        return star;
    }

    private void OnEnable()
    {
        // Keeps this object, and with it win and star, alive across scene loads.
        DontDestroyOnLoad(this.gameObject);

        instance = this;

        // Runs on every enable, not only the first; the calls it makes only set flags to fixed
        // values, so repeating them gives the same saved state.
        InitInformation();
    }

    private void OnDisable()
    {
        instance = null;
    }

    /// <summary>
    /// Returns the live list from gameInfo rather than a copy, so callers that change it change the
    /// configuration for all queries.
    /// </summary>
    public List<LocationsInfo> Locations
    {
        get { return gameInfo.locationsInfo; }
    }

    public string GetLocationName(int location)
    {
        // Clamping turns any out-of-range index into the first or last location; an empty list
        // clamps to -1 and the indexer throws.
        location = Mathf.Clamp(location, 0, Locations.Count - 1);
        return LocalizeSpace.Localizator.Instance.GetWord(Locations[location].key).ToUpper();
    }

    public Sprite GetLocationIcon(int location)
    {
        location = Mathf.Clamp(location, 0, Locations.Count - 1);
        return Locations[location].icon;
    }

    public Sprite GetLocationSign(int location)
    {
        location = Mathf.Clamp(location, 0, Locations.Count - 1);
        return Locations[location].sign;
    }

    public Sprite GetLocationActive(int location)
    {
        location = Mathf.Clamp(location, 0, Locations.Count - 1);
        return Locations[location].locationActive;
    }

    public Sprite GetLocationNotActive(int location)
    {
        location = Mathf.Clamp(location, 0, Locations.Count - 1);
        return Locations[location].locationNotActive;
    }

    /// <summary>
    /// Linear search that returns the prefab of the first entry with this character type, or null
    /// when none matches.
    /// </summary>
    public GameObject GetEnemyPrefab(Characters characters)
    {
        for (int i = 0; i < gameInfo.enemyInfo.Count; i++)
        {
            if (gameInfo.enemyInfo[i].characterType == characters)
            {
                return gameInfo.enemyInfo[i].prefab;
            }
        }
        return null;
    }

    #region Location

    /// <summary>
    /// Adds the saved star count of every level in every stage of the location; location and stage
    /// indexes are used directly, so out-of-range values throw.
    /// </summary>
    public int GetStarFromLocation(int location)
    {
        int t = 0;
        for (int i = 0; i < Locations[location].missionsInfo.Count; i++)
        {
            for (int j = 0; j < Locations[location].missionsInfo[i].levelsInfo.Count; j++)
            {
                t += GameStats.GetStarForLevel(location, i, j);
            }
        }
        return t;
    }

    /// <summary>
    /// Each level is worth three stars, so the result is three times the level count; for example
    /// two stages of 5 and 4 levels give 27.
    /// </summary>
    public int GetMaxStarFromLocation(int location)
    {
        int t = 0;
        for (int i = 0; i < Locations[location].missionsInfo.Count; i++)
        {
            for (int j = 0; j < Locations[location].missionsInfo[i].levelsInfo.Count; j++)
            {
                t += 3;
            }
        }
        return t;
    }

    /// <summary>
    /// Counts three stars per level over the first max locations; max is clamped to 0 to
    /// Locations.Count, so a negative value gives 0 and a larger one covers all locations.
    /// </summary>
    public int GetMaxStar(int max)
    {
        int t = 0;
        for (int l = 0; l < Mathf.Clamp(max, 0, Locations.Count); l++)
        {
            for (int i = 0; i < Locations[l].missionsInfo.Count; i++)
            {
                for (int j = 0; j < Locations[l].missionsInfo[i].levelsInfo.Count; j++)
                {
                    t += 3;
                }
            }
        }
        return t;
    }

    /// <summary>
    /// Maximum stars across every configured location.
    /// </summary>
    public int GetMaxStar()
    {
        return GetMaxStar(Locations.Count);
    }

    /// <summary>
    /// Adds the raw star counts of the location as a float, without the per-level division by three
    /// that GetStarProgressFromStage applies.
    /// </summary>
    public float GetStarProgressFromLocation(int location)
    {
        float t = 0;
        for (int i = 0; i < Locations[location].missionsInfo.Count; i++)
        {
            for (int j = 0; j < Locations[location].missionsInfo[i].levelsInfo.Count; j++)
            {
                t += GameStats.GetStarForLevel(location, i, j);
            }
        }
        return t;
    }

    /// <summary>
    /// Total stars earned over every level of every location, passing indexes in the same
    /// (location, stage, level) order as the other star queries.
    /// </summary>
    public int GetStar()
    {
        int s = 0;
        for (int i = 0; i < Locations.Count; i++)
        {
            for (int j = 0; j < Locations[i].missionsInfo.Count; j++)
            {
                for (int k = 0; k < Locations[i].missionsInfo[j].levelsInfo.Count; k++)
                {
                    s += GameStats.GetStarForLevel(i, j, k);
                }
            }
        }
        return s;
    }

    #endregion

    #region Stage

    /// <summary>
    /// Stars earned in one stage, read level by level from GameStats.
    /// </summary>
    public int GetStarFromStage(int location, int stage)
    {
        int t = 0;
        for (int i = 0; i < Locations[location].missionsInfo[stage].levelsInfo.Count; i++)
        {
            t += GameStats.GetStarForLevel(location, stage, i);
        }
        return t;
    }

    /// <summary>
    /// Three stars per level of the stage, so a 6-level stage gives 18.
    /// </summary>
    public int GetMaxStarFromStage(int location, int stage)
    {
        int t = 0;
        for (int i = 0; i < Locations[location].missionsInfo[stage].levelsInfo.Count; i++)
        {
            t += 3;
        }
        return t;
    }

    /// <summary>
    /// Each level adds its stars divided by three, so the result counts completed levels
    /// fractionally; stars of 3, 2 and 0 give 1 + 0.667 + 0 = 1.667.
    /// </summary>
    public float GetStarProgressFromStage(int location, int stage)
    {
        float t = 0;
        for (int i = 0; i < Locations[location].missionsInfo[stage].levelsInfo.Count; i++)
        {
            t += GameStats.GetStarForLevel(location, stage, i) / 3f;
        }
        return t;
    }

    #endregion

    #region Character

    /// <summary>
    /// Returns the live character settings list, whose Count is also used as the character count
    /// when scanning for unbought characters.
    /// </summary>
    public List<CharacterSettings> GetCharacter()
    {
        return gameInfo.characterInfo;
    }

    public string GetCharacterName(int character)
    {
        // Out-of-range indexes are clamped to the first or last character; an empty list throws.
        character = Mathf.Clamp(character, 0, gameInfo.characterInfo.Count - 1);
        return gameInfo.characterInfo[character].name;
    }

    /// <summary>
    /// Returns the first settings entry of this character type, or null.
    /// </summary>
    public CharacterSettings GetCharacterInfo(Characters character)
    {
        for (int i = 0; i < gameInfo.characterInfo.Count; i++)
        {
            if (character == gameInfo.characterInfo[i].characterType)
            {
                return gameInfo.characterInfo[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Adds the configured base level of the characteristic to the upgrade count stored in
    /// GameStats. The upgrade is read with i, the position of the character in characterInfo, not
    /// the enum value. The result is not clamped, and 0 is returned when the character or
    /// characteristic is not configured.
    /// </summary>
    public int GetCharacteristicInfo(Characters character, CharacterData characterData)
    {
        for (int i = 0; i < gameInfo.characterInfo.Count; i++)
        {
            if (character == gameInfo.characterInfo[i].characterType)
            {
                for (int j = 0; j < gameInfo.characterInfo[i].characteristicinfo.Count; j++)
                {
                    if (gameInfo.characterInfo[i].characteristicinfo[j].type == characterData)
                    {
                        return gameInfo.characterInfo[i].characteristicinfo[j].level + GameStats.GetUpdateData(i, characterData);
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Maps the characteristic level linearly from 0..maxLevel onto bound.x..bound.y. With bound
    /// (1, 5), maxLevel 10 and level 4, the result is 1 + 4 * 4 / 10 = 2.6. The level is not
    /// clamped, so levels past maxLevel go beyond bound.y. A maxLevel of 0 gives an infinite or NaN
    /// result, and an unconfigured type returns 0.
    /// </summary>
    public float GetCharacteristicInfoData(Characters character, CharacterData characterData)
    {
        for (int j = 0; j < gameInfo.dataInfo.Count; j++)
        {
            if (gameInfo.dataInfo[j].type == characterData)
            {
                float shift = Mathf.Pow(gameInfo.dataInfo[j].shift, 2);
                float maxLevel = gameInfo.dataInfo[j].maxLevel;
                float level = GetCharacteristicInfo(character, characterData);

                float minBound = gameInfo.dataInfo[j].bound.x;
                float maxBound = gameInfo.dataInfo[j].bound.y;

                return minBound + (level * (maxBound - minBound) / maxLevel);
            }
        }
        return 0;
    }

    /// <summary>
    /// Finds the skin entry by both character and skin type and returns its icon, or null when
    /// there is no such pair.
    /// </summary>
    public Sprite GetSkinIcon(Characters character, Skins skin)
    {
        for (int i = 0; i < gameInfo.skinInfo.Count; i++)
        {
            if (character == gameInfo.skinInfo[i].characterType && skin == gameInfo.skinInfo[i].skinType)
            {
                return gameInfo.skinInfo[i].Icon;
            }
        }
        return null;
    }

    /// <summary>
    /// Same pair lookup as GetSkinIcon, returning the colour icon instead.
    /// </summary>
    public Sprite GetSkinColorIcon(Characters character, Skins skin)
    {
        for (int i = 0; i < gameInfo.skinInfo.Count; i++)
        {
            if (character == gameInfo.skinInfo[i].characterType && skin == gameInfo.skinInfo[i].skinType)
            {
                return gameInfo.skinInfo[i].colorIcon;
            }
        }
        return null;
    }

    /// <summary>
    /// Same pair lookup, returning the material; null when the pair is not configured.
    /// </summary>
    public Material GetSkinMaterial(Characters character, Skins skin)
    {
        for (int i = 0; i < gameInfo.skinInfo.Count; i++)
        {
            if (character == gameInfo.skinInfo[i].characterType && skin == gameInfo.skinInfo[i].skinType)
            {
                return gameInfo.skinInfo[i].material;
            }
        }
        return null;
    }

    /// <summary>
    /// Base level plus upgrades, clamped to 0..maxLevel of the characteristic type; when the type
    /// has no dataInfo entry, maxLevel is 0 and the result is 0. The character argument is an index
    /// into characterInfo and throws when out of range.
    /// </summary>
    public int GetDataFromCharacter(int character, CharacterData characterData)
    {
        for (int i = 0; i < gameInfo.characterInfo[character].characteristicinfo.Count; i++)
        {
            if (characterData == gameInfo.characterInfo[character].characteristicinfo[i].type)
            {
                return Mathf.Clamp(gameInfo.characterInfo[character].characteristicinfo[i].level + GameStats.GetUpdateData(character, characterData), 0, instance.GetMaxLevelDataFromCharacter(characterData));
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns maxLevel of the first dataInfo entry of this type, or 0 when none matches.
    /// </summary>
    public int GetMaxLevelDataFromCharacter(CharacterData characterData)
    {
        for (int i = 0; i < gameInfo.dataInfo.Count; i++)
        {
            if (characterData == gameInfo.dataInfo[i].type)
            {
                return gameInfo.dataInfo[i].maxLevel;
            }
        }
        return 0;
    }

    /// <summary>
    /// Adds base level plus upgrades over all characteristics of the character, without the
    /// per-characteristic clamp that GetDataFromCharacter applies.
    /// </summary>
    public int GetAllDataFromCharacter(int character)
    {
        int result = 0;
        for (int i = 0; i < gameInfo.characterInfo[character].characteristicinfo.Count; i++)
        {
            result += gameInfo.characterInfo[character].characteristicinfo[i].level + GameStats.GetUpdateData(character, gameInfo.characterInfo[character].characteristicinfo[i].type);
        }
        return result;
    }

    /// <summary>
    /// Adds the maxLevel of every dataInfo entry. This forms the upper bound that pairs with
    /// GetAllDataFromCharacter when showing overall progress.
    /// </summary>
    public int GetAllMaxLevelDataFromCharacter()
    {
        int result = 0;
        for (int i = 0; i < gameInfo.dataInfo.Count; i++)
        {
            result += gameInfo.dataInfo[i].maxLevel;
        }
        return result;
    }

    /// <summary>
    /// Returns the clamped level as a fraction of maxLevel; a base of 3 with 2 upgrades and
    /// maxLevel 10 gives 0.5.
    /// </summary>
    public float GetProgressDataFromCharacter(int character, CharacterData characterData)
    {
        for (int i = 0; i < gameInfo.characterInfo[character].characteristicinfo.Count; i++)
        {
            if (characterData == gameInfo.characterInfo[character].characteristicinfo[i].type)
            {
                // The maximum level is looked up by type in dataInfo. A maxLevel of 0 divides by
                // zero and returns NaN.
                return (float)Mathf.Clamp(gameInfo.characterInfo[character].characteristicinfo[i].level + GameStats.GetUpdateData(character, characterData), 0, GetMaxLevelDataFromCharacter(characterData)) / (float)GetMaxLevelDataFromCharacter(characterData);
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the localized name of the characteristic type, or an empty string when the type has
    /// no dataInfo entry.
    /// </summary>
    public string GetNameDataFromCharacter(CharacterData characterData)
    {
        for (int i = 0; i < gameInfo.dataInfo.Count; i++)
        {
            if (characterData == gameInfo.dataInfo[i].type)
            {
                return LocalizeSpace.Localizator.Instance.GetWord(gameInfo.dataInfo[i].key);
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// A character's price is the price of its Skin1 entry.
    /// </summary>
    public string GetCharacterStringPrice(Characters character)
    {
        return GetSkinStringPrice(character, Skins.Skin1);
    }

    public int GetCharacterPrice(int character)
    {
        // The index is cast directly to Characters, so this relies on characterInfo positions
        // matching the enum values.
        return GetSkinPrice((Characters)character, Skins.Skin1);
    }

    /// <summary>
    /// True when any character is unbought, has a positive price and costs no more than the current
    /// respect. A price of 0 never counts, which also covers characters with no Skin1 entry.
    /// </summary>
    public bool CanBoughtCharacter()
    {
        for (int i = 0; i < gameInfo.characterInfo.Count; i++)
        {
            if (!GameStats.GetBoughtCharacter(i) && GetCharacterPrice(i) > 0 && GameStats.GetRespect() >= GetCharacterPrice(i))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same three conditions as the overload above, for one character index.
    /// </summary>
    public bool CanBoughtCharacter(int character)
    {
        if (!GameStats.GetBoughtCharacter(character) && GetCharacterPrice(character) > 0 && GameStats.GetRespect() >= GetCharacterPrice(character))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// An entry counts only if the character's skin 0 is owned, the entry's own skin is not owned,
    /// its price is positive and respect covers that price. Requiring skin 0 ties skin purchases to
    /// owning the base skin of that character.
    /// </summary>
    public bool CanBoughtSkin()
    {
        for (int i = 0; i < gameInfo.skinInfo.Count; i++)
        {
            if (GameStats.GetBoughtSkin((int)gameInfo.skinInfo[i].characterType, 0) &&
                !GameStats.GetBoughtSkin((int)gameInfo.skinInfo[i].characterType, (int)gameInfo.skinInfo[i].skinType) &&
                GetSkinPrice(gameInfo.skinInfo[i].characterType, gameInfo.skinInfo[i].skinType) > 0 &&
                GameStats.GetRespect() >= GetSkinPrice(gameInfo.skinInfo[i].characterType, gameInfo.skinInfo[i].skinType))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same rules as CanBoughtSkin(), limited to entries of one character.
    /// </summary>
    public bool CanBoughtSkin(Characters character)
    {
        for (int i = 0; i < gameInfo.skinInfo.Count; i++)
        {
            if (character == gameInfo.skinInfo[i].characterType &&
                GameStats.GetBoughtSkin((int)gameInfo.skinInfo[i].characterType, 0) &&
                !GameStats.GetBoughtSkin((int)gameInfo.skinInfo[i].characterType, (int)gameInfo.skinInfo[i].skinType) &&
                GetSkinPrice(gameInfo.skinInfo[i].characterType, gameInfo.skinInfo[i].skinType) > 0 &&
                GameStats.GetRespect() >= GetSkinPrice(gameInfo.skinInfo[i].characterType, gameInfo.skinInfo[i].skinType))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same rules, limited to the single entry matching both character and skin.
    /// </summary>
    public bool CanBoughtSkin(Characters character, Skins skin)
    {
        for (int i = 0; i < gameInfo.skinInfo.Count; i++)
        {
            if (character == gameInfo.skinInfo[i].characterType &&
                skin == gameInfo.skinInfo[i].skinType &&
                GameStats.GetBoughtSkin((int)gameInfo.skinInfo[i].characterType, 0) &&
                !GameStats.GetBoughtSkin((int)gameInfo.skinInfo[i].characterType, (int)gameInfo.skinInfo[i].skinType) &&
                GetSkinPrice(gameInfo.skinInfo[i].characterType, gameInfo.skinInfo[i].skinType) > 0 &&
                GameStats.GetRespect() >= GetSkinPrice(gameInfo.skinInfo[i].characterType, gameInfo.skinInfo[i].skinType))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks skins first; characters are only checked when no skin can be bought.
    /// </summary>
    public bool CanBoughtSkinOrCharacter()
    {
        return CanBoughtSkin() || CanBoughtCharacter();
    }

    /// <summary>
    /// True when any stage of the location is unbought, has a positive respect price and is
    /// affordable. starPrice is not checked here.
    /// </summary>
    public bool CanBoughtStage(int location)
    {
        for (int j = 0; j < Locations[location].missionsInfo.Count; j++)
        {
            if (!GameStats.GetBoughtStage(location, j) && Locations[location].missionsInfo[j].respectPrice > 0 && GameStats.GetRespect() >= Locations[location].missionsInfo[j].respectPrice)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same test for one stage; location and stage indexes throw when out of range.
    /// </summary>
    public bool CanBoughtStage(int location, int stage)
    {
        if (!GameStats.GetBoughtStage(location, stage) && Locations[location].missionsInfo[stage].respectPrice > 0 && GameStats.GetRespect() >= Locations[location].missionsInfo[stage].respectPrice)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The loop does not stop at a match, so when several entries share the pair, the last one's
    /// price wins; 0 when none match.
    /// </summary>
    public int GetSkinPrice(Characters character, Skins skin)
    {
        int result = 0;
        for (int i = 0; i < gameInfo.skinInfo.Count; i++)
        {
            if (gameInfo.skinInfo[i].characterType == character && gameInfo.skinInfo[i].skinType == skin)
            {
                result = gameInfo.skinInfo[i].respectPrice;
            }
        }
        return result;
    }

    /// <summary>
    /// Writes the price into every matching entry of the in-memory configuration; later price and
    /// affordability checks use the new value.
    /// </summary>
    public void SetSkinPrice(Characters character, Skins skin, int respectPrice)
    {
        for (int i = 0; i < gameInfo.skinInfo.Count; i++)
        {
            if (gameInfo.skinInfo[i].characterType == character && gameInfo.skinInfo[i].skinType == skin)
            {
                gameInfo.skinInfo[i].respectPrice = respectPrice;
            }
        }
    }

    /// <summary>
    /// Like GetSkinPrice, the last matching entry decides, and an empty string is returned when
    /// there is no match.
    /// </summary>
    public string GetSkinStringPrice(Characters character, Skins skin)
    {
        string result = string.Empty;
        for (int i = 0; i < gameInfo.skinInfo.Count; i++)
        {
            if (gameInfo.skinInfo[i].characterType == character && gameInfo.skinInfo[i].skinType == skin)
            {
                result = "respect " + CurrencyFormat(gameInfo.skinInfo[i].respectPrice);
            }
        }
        return result;
    }

    /// <summary>
    /// Inserts a space every three digits from the right by building the string backwards and then
    /// reversing it. A space goes in before each group's first digit, so the result also ends with
    /// a space: 1234567 becomes "1 234 567 " and 0 becomes "0 ".
    /// </summary>
    public string CurrencyFormat(int currency)
    {
        string money = currency.ToString();
        string result = string.Empty;
        string formatted = string.Empty;
        for (int i = money.Length - 1; i >= 0; i--)
        {
            if ((money.Length - 1 - i) % 3 == 0)
                result = result + " ";
            result = result + money[i];
        }

        for (int i = result.Length - 1; i >= 0; i--)
        {
            formatted = formatted + result[i];
        }
        return formatted;
    }

    public string GetStageStringPrice(int location, int stage)
    {
        // Combines the formatted respect price and the raw star price of the stage; indexes throw
        // when out of range.
        return "respect " + CurrencyFormat(Locations[location].missionsInfo[stage].respectPrice) + "  /   star " + Locations[location].missionsInfo[stage].starPrice;
    }

    public string GetStageStringPriceRespect(int location, int stage)
    {
        return "respect " + CurrencyFormat(Locations[location].missionsInfo[stage].respectPrice);
    }

    public string GetStageStringPriceStar(int location, int stage)
    {
        return "star " + Locations[location].missionsInfo[stage].starPrice;
    }

    /// <summary>
    /// Respect cost of the stage; the same field is checked by CanBoughtStage.
    /// </summary>
    public int GetStagePrice(int location, int stage)
    {
        return Locations[location].missionsInfo[stage].respectPrice;
    }

    /// <summary>
    /// Star cost of the stage, shown by GetStageStringPriceStar and not checked by CanBoughtStage.
    /// </summary>
    public int GetStageStarPrice(int location, int stage)
    {
        return Locations[location].missionsInfo[stage].starPrice;
    }

    #endregion

    #region Level
    /// <summary>
    /// The nested loops pick the game mode of the indexed level. Out-of-range indexes match nothing
    /// and leave the TimeRace default instead of throwing. The mode's icon is then looked up, with
    /// null when the mode has no gameModeInfo entry.
    /// </summary>
    public Sprite GetModeIcon(int location, int stage, int level)
    {
        GameMode gameMode = GameMode.TimeRace;
        for (int i = 0; i < Locations.Count; i++)
        {
            if (i == location)
            {
                for (int j = 0; j < Locations[i].missionsInfo.Count; j++)
                {
                    if (j == stage)
                    {
                        for (int k = 0; k < Locations[i].missionsInfo[j].levelsInfo.Count; k++)
                        {
                            if (k == level)
                            {
                                gameMode = Locations[i].missionsInfo[j].levelsInfo[k].gameMode;
                            }
                        }
                    }
                }
            }
        }

        for (int i = 0; i < gameInfo.gameModeInfo.Count; i++)
        {
            if (gameMode == gameInfo.gameModeInfo[i].gameModeType)
            {
                return gameInfo.gameModeInfo[i].icon;
            }
        }
        return null;
    }

    /// <summary>
    /// Copies respect values into starToRespect of every entry of this mode, only as many as both
    /// lists hold; extra values on either side are ignored and the list length never changes.
    /// </summary>
    public void SetModeRespect(GameMode gameMode, List<int> respect)
    {
        for (int i = 0; i < gameInfo.gameModeInfo.Count; i++)
        {
            if (gameMode == gameInfo.gameModeInfo[i].gameModeType)
            {
                for (int j = 0; j < Mathf.Min(gameInfo.gameModeInfo[i].starToRespect.Count, respect.Count); j++)
                {
                    gameInfo.gameModeInfo[i].starToRespect[j] = respect[j];
                }
            }
        }
    }

    /// <summary>
    /// Resolves the level's mode the same way as GetModeIcon. It then returns starToRespect[star]
    /// from the first entry of that mode whose list is long enough. It returns 25 when no entry
    /// fits or star is beyond the list, while a negative star throws.
    /// </summary>
    public int GetModeRespect(int location, int stage, int level, int star)
    {
        GameMode gameMode = GameMode.TimeRace;
        for (int i = 0; i < Locations.Count; i++)
        {
            if (i == location)
            {
                for (int j = 0; j < Locations[i].missionsInfo.Count; j++)
                {
                    if (j == stage)
                    {
                        for (int k = 0; k < Locations[i].missionsInfo[j].levelsInfo.Count; k++)
                        {
                            if (k == level)
                            {
                                gameMode = Locations[i].missionsInfo[j].levelsInfo[k].gameMode;
                            }
                        }
                    }
                }
            }
        }

        for (int i = 0; i < gameInfo.gameModeInfo.Count; i++)
        {
            if (gameMode == gameInfo.gameModeInfo[i].gameModeType && gameInfo.gameModeInfo[i].starToRespect.Count > star)
            {
                return gameInfo.gameModeInfo[i].starToRespect[star];
            }
        }
        return 25;
    }

    /// <summary>
    /// Same mode resolution with its TimeRace fallback; returns the mode's big icon or null.
    /// </summary>
    public Sprite GetModeBigIcon(int location, int stage, int level)
    {
        GameMode gameMode = GameMode.TimeRace;
        for (int i = 0; i < Locations.Count; i++)
        {
            if (i == location)
            {
                for (int j = 0; j < Locations[i].missionsInfo.Count; j++)
                {
                    if (j == stage)
                    {
                        for (int k = 0; k < Locations[i].missionsInfo[j].levelsInfo.Count; k++)
                        {
                            if (k == level)
                            {
                                gameMode = Locations[i].missionsInfo[j].levelsInfo[k].gameMode;
                            }
                        }
                    }
                }
            }
        }

        for (int i = 0; i < gameInfo.gameModeInfo.Count; i++)
        {
            if (gameMode == gameInfo.gameModeInfo[i].gameModeType)
            {
                return gameInfo.gameModeInfo[i].bigIcon;
            }
        }
        return null;
    }

    /// <summary>
    /// Same mode resolution; returns the mode's background colour, or white when the mode is not
    /// configured.
    /// </summary>
    public Color GetModeColor(int location, int stage, int level)
    {
        GameMode gameMode = GameMode.TimeRace;
        for (int i = 0; i < Locations.Count; i++)
        {
            if (i == location)
            {
                for (int j = 0; j < Locations[i].missionsInfo.Count; j++)
                {
                    if (j == stage)
                    {
                        for (int k = 0; k < Locations[i].missionsInfo[j].levelsInfo.Count; k++)
                        {
                            if (k == level)
                            {
                                gameMode = Locations[i].missionsInfo[j].levelsInfo[k].gameMode;
                            }
                        }
                    }
                }
            }
        }

        for (int i = 0; i < gameInfo.gameModeInfo.Count; i++)
        {
            if (gameMode == gameInfo.gameModeInfo[i].gameModeType)
            {
                return gameInfo.gameModeInfo[i].backgroundColor;
            }
        }
        return Color.white;
    }

    /// <summary>
    /// Same mode resolution; returns the localized mode name, or logs a message and returns null
    /// when the mode is not configured.
    /// </summary>
    public string GetModeName(int location, int stage, int level)
    {
        GameMode gameMode = GameMode.TimeRace;
        for (int i = 0; i < Locations.Count; i++)
        {
            if (i == location)
            {
                for (int j = 0; j < Locations[i].missionsInfo.Count; j++)
                {
                    if (j == stage)
                    {
                        for (int k = 0; k < Locations[i].missionsInfo[j].levelsInfo.Count; k++)
                        {
                            if (k == level)
                            {
                                gameMode = Locations[i].missionsInfo[j].levelsInfo[k].gameMode;
                            }
                        }
                    }
                }
            }
        }

        for (int i = 0; i < gameInfo.gameModeInfo.Count; i++)
        {
            if (gameMode == gameInfo.gameModeInfo[i].gameModeType)
            {
                return LocalizeSpace.Localizator.Instance.GetWord(gameInfo.gameModeInfo[i].key);
            }
        }

        Debug.Log("WTF?");
        return null;
    }

    /// <summary>
    /// Same mode resolution; returns the localized description, or null.
    /// </summary>
    public string GetModeDiscription(int location, int stage, int level)
    {
        GameMode gameMode = GameMode.TimeRace;
        for (int i = 0; i < Locations.Count; i++)
        {
            if (i == location)
            {
                for (int j = 0; j < Locations[i].missionsInfo.Count; j++)
                {
                    if (j == stage)
                    {
                        for (int k = 0; k < Locations[i].missionsInfo[j].levelsInfo.Count; k++)
                        {
                            if (k == level)
                            {
                                gameMode = Locations[i].missionsInfo[j].levelsInfo[k].gameMode;
                            }
                        }
                    }
                }
            }
        }

        for (int i = 0; i < gameInfo.gameModeInfo.Count; i++)
        {
            if (gameMode == gameInfo.gameModeInfo[i].gameModeType)
            {
                return LocalizeSpace.Localizator.Instance.GetWord(gameInfo.gameModeInfo[i].discription);
            }
        }
        return null;
    }

    /// <summary>
    /// Same mode resolution; returns the localized short description, or null.
    /// </summary>
    public string GetModeShortDiscription(int location, int stage, int level)
    {
        GameMode gameMode = GameMode.TimeRace;
        for (int i = 0; i < Locations.Count; i++)
        {
            if (i == location)
            {
                for (int j = 0; j < Locations[i].missionsInfo.Count; j++)
                {
                    if (j == stage)
                    {
                        for (int k = 0; k < Locations[i].missionsInfo[j].levelsInfo.Count; k++)
                        {
                            if (k == level)
                            {
                                gameMode = Locations[i].missionsInfo[j].levelsInfo[k].gameMode;
                            }
                        }
                    }
                }
            }
        }

        for (int i = 0; i < gameInfo.gameModeInfo.Count; i++)
        {
            if (gameMode == gameInfo.gameModeInfo[i].gameModeType)
            {
                return LocalizeSpace.Localizator.Instance.GetWord(gameInfo.gameModeInfo[i].shortDiscription);
            }
        }
        return null;
    }

    #endregion

    #region Character

    /// <summary>
    /// Counts the values declared in the Characters enum, which can differ from the number of
    /// configured characterInfo entries.
    /// </summary>
    public int GetCharacterCount()
    {
        return System.Enum.GetValues(typeof(Characters)).Length;
    }

    /// <summary>
    /// Counts the values declared in the Skins enum, not the configured skin entries.
    /// </summary>
    public int GetSkinCount()
    {
        return System.Enum.GetValues(typeof(Skins)).Length;
    }

    #endregion

    private void InitInformation()
    {
        // Seeds the starting state: character 0 owned, stage 0 of locations 0 and 1 owned, and the
        // first level of every stage available. Nothing here takes unlocks away, so progress
        // beyond these flags is kept.
        GameStats.SetFirstBeggar(1);
        GameStats.SetBoughtCharacter(0, true);
        GameStats.SetBoughtStage(0, 0, true);
        GameStats.SetBoughtStage(1, 0, true);
        for (int i = 0; i < Locations.Count; i++)
        {
            for (int j = 0; j < Locations[i].missionsInfo.Count; j++)
            {
                GameStats.SetAvailableLevel(i, j, 0, true);
            }
        }
    }

    /// <summary>
    /// In free-run mode the location's single free-run level is returned, and stage and level are
    /// ignored.
    /// </summary>
    public LevelsInfo LevelInfo(bool freeRunActive, int location, int stage, int level)
    {
        if (!freeRunActive)
        {
            return Locations[location].missionsInfo[stage].levelsInfo[level];
        }
        else
        {
            return Locations[location].freeRunInfo.levelInfo;
        }
    }

    /// <summary>
    /// Compares elapsed time with fractions of maxTime from StarPercent, checking three stars
    /// first. With StarPercent(3) = 0.9 and maxTime 100, a time of 95 gives three stars. Reaching a
    /// threshold exactly counts, since the comparison is &gt;=.
    /// </summary>
    public int StarForWinFromTime(float currentTime, float maxTime)
    {
        int star = 0;
        if (currentTime >= StarPercent(3) * maxTime)
        {
            star = 3;
        }
        else
        {
            if (currentTime >= StarPercent(2) * maxTime)
            {
                star = 2;
            }
            else
            {
                if (currentTime >= StarPercent(1) * maxTime)
                {
                    star = 1;
                }
                else
                {
                    star = 0;
                }
            }
        }
        return star;
    }

    public int CurrentNumberOfGame()
    {
        // Starts at distance.x, adds the shown count from GameStats and clamps the sum to
        // distance.x..distance.y. With x = 3 and y = 10, a count of 4 gives 7 and a count of 20
        // gives 10.
        return Mathf.Clamp(gameInfo.tryCharacterGameDistance.distance.x + GameStats.GetShowTryCharacter(), gameInfo.tryCharacterGameDistance.distance.x, gameInfo.tryCharacterGameDistance.distance.y);
    }

    /// <summary>
    /// Linear in level: level 1 gives shift, and each further level adds coef. With shift 100 and
    /// coef 20, level 5 gives 180.
    /// </summary>
    public int GainExperience(int level)
    {
        int shift = gameInfo.gainExperienceSettings.shift;
        int coef = gameInfo.gainExperienceSettings.coef;
        return shift + coef * (level - 1);
    }

    /// <summary>
    /// Same linear formula with separate settings: shift plus coef times (level - 1).
    /// </summary>
    public int TotalExperience(int level)
    {
        int shift = gameInfo.totalExperienceSettings.shift;
        int coef = gameInfo.totalExperienceSettings.coef;
        return shift + coef * (level - 1);
    }

    public float StarPercent(int star)
    {
        // The star index is clamped into the configured list, so a list shorter than four entries
        // reuses its last value for higher stars. An empty list clamps to -1 and throws.
        star = Mathf.Clamp(star, 0, gameInfo.percentOfCompletedLevel.star.Count - 1);
        return gameInfo.percentOfCompletedLevel.star[star];
    }

    /// <summary>
    /// Fewer stars the further the enemy has got: three stars need enemyCheckPoint at or below (1 -
    /// StarPercent(3)) * checkPoint. With StarPercent(3) = 0.9 and checkPoint 10, the enemy must be
    /// at 1 or less.
    /// </summary>
    public int starForWinFromEnemy(float checkPoint, float enemyCheckPoint)
    {
        int star = 0;
        if ((1f - StarPercent(3)) * checkPoint >= enemyCheckPoint)
        {
            star = 3;
        }
        else
        {
            if ((1f - StarPercent(2)) * checkPoint >= enemyCheckPoint)
            {
                star = 2;
            }
            else
            {
                if ((1f - StarPercent(1)) * checkPoint >= enemyCheckPoint)
                {
                    star = 1;
                }
                else
                {
                    star = 0;
                }
            }
        }
        return star;
    }

    /// <summary>
    /// Like StarForWinFromTime, but with strict &gt; comparisons, so reaching a threshold exactly
    /// gives the lower star count.
    /// </summary>
    public int starForWinFromCheckPoint(float checkPoint, float maxCheckPoint)
    {
        int star = 0;
        if (checkPoint > StarPercent(3) * maxCheckPoint)
        {
            star = 3;
        }
        else
        {
            if (checkPoint > StarPercent(2) * maxCheckPoint)
            {
                star = 2;
            }
            else
            {
                if (checkPoint > StarPercent(1) * maxCheckPoint)
                {
                    star = 1;
                }
                else
                {
                    star = 0;
                }
            }
        }
        return star;
    }

    /// <summary>
    /// A location can be selected once any of its stages is owned; a location with no stages is
    /// never selectable.
    /// </summary>
    public bool SelectableLocation(int location)
    {
        for (int i = 0; i < Locations[location].missionsInfo.Count; i++)
        {
            if (GameStats.GetBoughtStage(location, i))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The scan starts at the character index from GameStats.GetCharacter, so unbought characters
    /// below it are left out of the result.
    /// </summary>
    public List<int> NotBoughtCharacter()
    {
        List<int> result = new List<int>();
        for (int i = GameStats.GetCharacter(); i < GetCharacter().Count; i++)
        {
            if (!GameStats.GetBoughtCharacter(i))
            {
                result.Add(i);
            }
        }
        return result;
    }

    public int NextNotBoughtCharacter()
    {
        List<int> list = NotBoughtCharacter();
        if (list.Count > 0)
        {
            // The stored preference is clamped into the list, so the default -1 picks the first
            // entry and a value past the end picks the last; 0 is returned when nothing is left to
            // buy.
            return list[Mathf.Clamp(PlayerPrefs.GetInt("CharacterForTry", -1), 0, list.Count - 1)];
        }
        return 0;
    }

    public int AvailableLevels(int location, int stage)
    {
        int result = 0;
        for (int i = 0; i < Locations[location].missionsInfo[stage].levelsInfo.Count; i++)
        {
            // Convert.ToInt32 turns each availability flag into 1 or 0, so the sum is the number
            // of available levels in the stage.
            result += (System.Convert.ToInt32(GameStats.GetAvailableLevel(location, stage, i)));
        }
        return result;
    }
}
