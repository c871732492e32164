/*
 * Defines the game's configuration data, edited in the Unity inspector and stored in a GameInfo
 * asset. GameInfo is the root and holds lists of characters, enemies, locations, characteristics,
 * skins and game modes, plus experience, distance and star-percentage settings. LocationSettings
 * nests StageSettings, which nest ModeSettings, which bundle timer, point and enemy modules. Each
 * module inherits an active flag from GameModuleSettings. All classes hold data only; no method
 * reads or changes it here.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable lets Unity save the object by value inside the asset that owns it. Renaming any
/// public field here drops the values already stored under the old name.
/// </summary>
[System.Serializable]
public class LocationSettings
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
    /// <summary>
    /// Free run wraps one ModeSettings behind its own active flag, separate from the staged modes
    /// in stageInfo.
    /// </summary>
    public FreeRunSettings freeRunInfo;

    [Tooltip("Данные по игровым этапам")]
    public List<StageSettings> stageInfo = new List<StageSettings>();
}

[System.Serializable]
public class FreeRunSettings
{
    public bool active;
    public ModeSettings modeInfo;
}

[System.Serializable]
public class StageSettings
{
    public int starPrice;
    public int respectPrice;

    /// <summary>
    /// A stage can offer several modes, and each entry is its own copy of the timer, point and
    /// enemy data.
    /// </summary>
    public List<ModeSettings> modeInfo = new List<ModeSettings>();
}

[System.Serializable]
public class ModeSettings
{
    [Tooltip("Тип режима игры")]
    public GameMode gameMode;

    [Tooltip("Данные по таймеру")]
    public TimerSettings timerSettings;

    [Tooltip("Данные по очкам")]
    public PointSettings pointSettings;

    [Tooltip("Данные по бегуну")]
    public EnemySettings enemySettings;
}

//базовая модель
[System.Serializable]
public class GameModuleSettings
{
    [Tooltip("Если выключено, логику работы данного модуля не запускаем")]
    public bool active;
}

/// <summary>
/// Timer, point and enemy settings each inherit the active flag, so every mode turns these modules
/// on and off one by one.
/// </summary>
[System.Serializable]
public class TimerSettings : GameModuleSettings
{
    [Tooltip("Время, которое будет выделено игроку")]
    public float time;

    [Tooltip("Сколько можно добавить времени из чекпоинтов")]
    public float addTimeFromCheckpoint;

    [Tooltip("Сколько можно добавить времени из билборда")]
    public float addTimeFromAddTimePanel;
}

[System.Serializable]
public class PointSettings : GameModuleSettings
{
    [Tooltip("Сколько очков нужно набрать, чтобы окончить игру")]
    public float pointForWin;
}

[System.Serializable]
public class EnemySettings : GameModuleSettings
{
    [Tooltip("Данные по беглецу")]
    public Characters character;

    [Tooltip("Набор шмоток для беглеца")]
    public Skins skin;

    /// <summary>
    /// This sits beside pointForWin in PointSettings, which gives the player's target score for the
    /// same mode.
    /// </summary>
    [Tooltip("Сколько очков нужно набрать, чтобы выиграл беглец")]
    public float pointForLose;

    [Tooltip("Данные по ии")]
    public EnemyBehaviour enemyBehaviour;
}

[System.Serializable]
public class EnemyBehaviour
{
    /// <summary>
    /// Difficulties is an enum declared elsewhere, and it is stored together with the speed range
    /// in each enemy module.
    /// </summary>
    public Difficulties difficulty;

    [Tooltip("Определяет диапазон скорости бегуна")]
    public Vector2 speed;
}

[System.Serializable]
public class CharacterSettings
{
    public string name;
    [Tooltip("Тип персонажа")]
    public Characters characterType;

    [Tooltip("Персонаж")]
    public GameObject prefab;

    [Tooltip("Данные о характеристике")]
    public List<CharacteristicSettings> characteristicinfo = new List<CharacteristicSettings>();

    /// <summary>
    /// Phrases are kept per character in two separate clip lists, so each list can be left empty on
    /// its own.
    /// </summary>
    public List<AudioClip> positivePhrase = new List<AudioClip>();
    public List<AudioClip> negativePhrase = new List<AudioClip>();
}

[System.Serializable]
public class EnemyInfoSettings
{
    [Tooltip("Тип персонажа")]
    public Characters characterType;

    [Tooltip("Пререфаб персонажа")]
    public GameObject prefab;
}

[System.Serializable]
public class CharacteristicSettings
{
    [Tooltip("Тип характеристики")]
    public CharacterData type;

    [Tooltip("Уровень характеристики")]
    public int level;
}

[System.Serializable]
public class DataSettings
{
    [Tooltip("Тип характеристики")]
    public CharacterData type;

    [Tooltip("Название")]
    public string name;

    [Tooltip("Ключ по которому ищем в локализации")]
    public string key;

    /// <summary>
    /// These initializers give the starting values when an entry is built in code, with shift at 2
    /// and maxLevel at 10.
    /// </summary>
    public Vector2 bound = new Vector2();
    public float shift = 2;
    public int maxLevel = 10;
}

[System.Serializable]
public class SkinsSettings
{
    [Tooltip("Персонаж")]
    public Characters characterType;

    [Tooltip("Тип шмоток")]
    public Skins skinType;

    [Tooltip("Иконка шмоток")]
    public Sprite Icon;

    [Tooltip("Иконка шмоток")]
    public Sprite colorIcon;

    [Tooltip("Материал")]
    public Material material;

    [Tooltip("Цена шмоток в славе")]
    public int respectPrice;
}

[System.Serializable]
public class GameModeSettings
{
    [Tooltip("Тип игрового режима")]
    public GameMode gameModeType;

    [Tooltip("Иконка игрового режима")]
    public Sprite icon;

    public Sprite bigIcon;

    [Tooltip("Цвет фона")]
    public Color backgroundColor;

    [Tooltip("Название")]
    public string name;

    [Tooltip("Ключ по которому ищем в локализации")]
    public string key;

    [Tooltip("Короткое описание")]
    public string shortDiscription;

    [Tooltip("Полное описание")]
    public string discription;

    /// <summary>
    /// The list is indexed by position, and the code puts no limit on its length.
    /// </summary>
    public List<int> starToRespect = new List<int>();
}

[System.Serializable]
public class StarSettings
{
    [Tooltip("Количество ЗВЁЗД")]
    public int numberOfStar;

    [Tooltip("Процент достижения")]
    public float percent;
}

[System.Serializable]
public class ExperienceSettings
{
    public int shift;
    public int coef;
}

[System.Serializable]
public class TryCharacterGameDistance
{
    /// <summary>
    /// The two ints start at 3 and 10 when the object is created.
    /// </summary>
    public Vector2Int distance = new Vector2Int(3, 10);
}

[System.Serializable]
public class PercentOfCompletedLevel
{
    public List<float> star = new List<float>();
}

/// <summary>
/// Attribute arguments must be compile-time constants, so Config.menu has to be a const string to
/// be joined with "GameInfo" into the menu path.
/// </summary>
[CreateAssetMenu(fileName = "GameInfo", menuName = Config.menu + "GameInfo")]
public class GameInfo : ScriptableObject
{
    /// <summary>
    /// This defaults to false on a newly created asset.
    /// </summary>
    public bool paid = false;

    [Tooltip("Данные о персонажах")]
    public List<CharacterSettings> characterInfo = new List<CharacterSettings>();
    [Tooltip("Данные о enemy")]
    public List<EnemyInfoSettings> enemyInfo = new List<EnemyInfoSettings>();

    [Tooltip("Данные по локациям")]
    public List<LocationsInfo> locationsInfo = new List<LocationsInfo>();
    [Tooltip("Данные о характеристики")]
    public List<DataSettings> dataInfo = new List<DataSettings>();

    [Tooltip("Данные по шмоткам")]
    public List<SkinsSettings> skinInfo = new List<SkinsSettings>();

    [Tooltip("Данные о видах игровых режимов")]
    public List<GameModeSettings> gameModeInfo = new List<GameModeSettings>();

    /// <summary>
    /// The gain and total settings share one class but are separate instances, each with its own
    /// shift and coef.
    /// </summary>
    [Tooltip("Данные о зарабатываемом опыте")]
    public ExperienceSettings gainExperienceSettings = new ExperienceSettings();
    [Tooltip("Данные о необходимом опыте")]
    public ExperienceSettings totalExperienceSettings = new ExperienceSettings();

    [Tooltip("Данные о дистанции")]
    public TryCharacterGameDistance tryCharacterGameDistance = new TryCharacterGameDistance();

    /// <summary>
    /// This wraps a single float list, so the asset holds one shared set of star percentages rather
    /// than one per mode.
    /// </summary>
    [Tooltip("Данные про процент выполнения задания")]
    public PercentOfCompletedLevel percentOfCompletedLevel = new PercentOfCompletedLevel();
}
