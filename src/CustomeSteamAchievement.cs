/*
 * Counts the player's jumps, slides and repeated picks of one character during a session and
 * compares them with inspector targets reduced by totals stored through PlayerPrefsHelper. On quit
 * it adds the session counts to those totals. Start subscribes to scene changes and loads stored
 * values. Entering a game, hangar or depot scene subscribes to ActionEvents.PlayerAction and finds
 * the Player-tagged Animator, and switching to the loading scene removes that subscription.
 * Purchase and mode checks read unlock flags directly from PlayerPrefsHelper.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CustomeSteamAchievement : MonoBehaviour
{
    SteamAchievement MySteamAchievement;

    [Header("Achievement values:")]
    public int Achievement_JumpCount;
    public int Achievement_SlideCount;
    public int Achievement_DeathCount;
    public int Achievement_UsableCharacterCount;

    [Header("ID")]
    public string[] AchieveID;

    Animator m_Animator;

    int WinModesCountMax = 3;
    /// <summary>
    /// Jump and slide counts are checked only on multiples of these steps.
    /// </summary>
    int jumpStep = 300;
    int slideStep = 100;
    int CharacterCountMax = 5;
    int ModesCountMax = 4;

    float deathVelocity;

    int LastSceneIndex = 0;
    bool LastSceneGame;

    /// <summary>
    /// Counts made in this session only; SavePreferences adds them to the stored totals.
    /// </summary>
    int JumpCount;
    int SlideCount;
    int DeathCount;
    int UsableCharacterCount;
    /// <summary>
    /// Character whose consecutive picks are counted; it is stored so the streak carries over
    /// between runs.
    /// </summary>
    int UsableCharacterIndex;

    /// <summary>
    /// What is left to reach each target, set by LoadPreferences; for example, a jump target of
    /// 1000 with 700 stored gives 300.
    /// </summary>
    int JumpCountLast;
    int SlideCountLast;
    int DeathCountLast;
    int UsableCharacterCountLast;

    int WinModesCount;
    int unlockedCharactersCount;

    void Subscribe()
    {
        SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;

        Debug.Log("SteamAchievement: Subscribe");
    }
    void SubscribeGame()
    {
        ActionEvents.PlayerAction += ActionsChecker;

        Debug.Log("SteamAchievement: SubscribeGame");
    }
    void SubscribeMenu()
    {
        Debug.Log("SteamAchievement: SubscribeMenu");
    }

    void UnSubscribe()
    {
        SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;

        Debug.Log("SteamAchievement: UnSubscribeGame");
    }
    void UnSubscribeGame()
    {
        ActionEvents.PlayerAction -= ActionsChecker;

        Debug.Log("SteamAchievement: UnSubscribeGame");
    }
    void UnSubscribeMenu()
    {
        Debug.Log("SteamAchievement: UnSubscribeMenu");
    }

    void Awake()
    {
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// Stored totals are read once here, so the remaining amounts stay fixed for the session except
    /// when ResetAchieve changes them.
    /// </summary>
    void Start()
    {
        Subscribe();
        GetSteamAchievement();
        LoadPreferences();
    }

    /// <summary>
    /// Both subscriptions are removed because the component can be destroyed while in a game scene,
    /// where the PlayerAction handler is still attached.
    /// </summary>
    void OnDestroy()
    {
        UnSubscribe();
        UnSubscribeGame();
    }

    /// <summary>
    /// Session counts are written to storage only here.
    /// </summary>
    private void OnApplicationQuit()
    {
        SavePreferences();
    }

    void GetSteamAchievement()
    {
        MySteamAchievement = GetComponent<SteamAchievement>();
    }

    /// <summary>
    /// Needs an object tagged Player in the new scene; its Animator is the only one ActionsChecker
    /// accepts.
    /// </summary>
    void InitPlayerAnimator()
    {
        m_Animator = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
    }


    void SavePreferences()
    {
        // Each stored total is read and increased by this session's count, so every call adds the
        // full session counts again.
        PlayerPrefsHelper.SetInt("Achievement_JumpCount", PlayerPrefsHelper.GetInt("Achievement_JumpCount", 0) + JumpCount);
        PlayerPrefsHelper.SetInt("Achievement_SlideCount", PlayerPrefsHelper.GetInt("Achievement_SlideCount", 0)  + SlideCount);
        PlayerPrefsHelper.SetInt("Achievement_DeathCount", PlayerPrefsHelper.GetInt("Achievement_DeathCount", 0)  + DeathCount);
        PlayerPrefsHelper.SetInt("Achievement_UsableCharacterCount", PlayerPrefsHelper.GetInt("Achievement_UsableCharacterCount", 0)  + UsableCharacterCount);
        // WinModesCount is stored as it is rather than added, because it already holds the loaded
        // total.
        PlayerPrefsHelper.SetInt("WinModesCount", WinModesCount); ;

        Debug.Log("SteamAchievement: SavePreferences");
    }

    void LoadPreferences()
    {

        JumpCountLast = Achievement_JumpCount - PlayerPrefsHelper.GetInt("Achievement_JumpCount", 0);
        SlideCountLast = Achievement_SlideCount - PlayerPrefsHelper.GetInt("Achievement_SlideCount", 0);
        DeathCountLast = Achievement_DeathCount - PlayerPrefsHelper.GetInt("Achievement_DeathCount", 0);
        UsableCharacterCountLast = Achievement_UsableCharacterCount - PlayerPrefsHelper.GetInt("Achievement_UsableCharacterCount", 0);
       
        UsableCharacterIndex = PlayerPrefsHelper.GetInt("UsableCharacterIndex", 0);

        WinModesCount = PlayerPrefsHelper.GetInt("WinModesCount", 0);

        Debug.Log("SteamAchievement: LoadPreferences");
    }

    void SceneManager_activeSceneChanged(Scene arg0, Scene arg1)
    {
        // The count of unlocked characters starts again at zero on every scene switch.
        unlockedCharactersCount = 0;

        Debug.Log("SteamAchievement: SceneManager_activeSceneChanged: " + arg0.buildIndex + " -> " + arg1.buildIndex);

        int LoadingIndex = SceneManager.GetSceneByName("loading").buildIndex;
        int GameIndex = SceneManager.GetSceneByName("FREERUN_GAME_UI").buildIndex;
        int HangarIndex = SceneManager.GetSceneByName("hangar_location_UI").buildIndex;
        int DepotIndex = SceneManager.GetSceneByName("depot_UI").buildIndex;
        int MenuIndex = SceneManager.GetSceneByName("menu").buildIndex;

        // A switch to the loading scene removes the handlers of the scene being left; a switch to
        // any other scene may add them.
        if (arg1.buildIndex != LoadingIndex)
        {
            if (arg1.buildIndex == GameIndex || arg1.buildIndex == HangarIndex || arg1.buildIndex == DepotIndex)
            {
                // Each call adds one more handler, since C# events keep duplicates, and only the
                // loading branch removes one.
                SubscribeGame();
                InitPlayerAnimator();
            }
            else if (arg1.buildIndex == MenuIndex)
            {
                SubscribeMenu();
                CheckMillion();
            }
        }
        else
        {
            Debug.Log("SteamAchievement: Scene Loading");

            if (LastSceneGame)
            {
                UnSubscribeGame();
            }

            if (LastSceneIndex == MenuIndex)
            {
                UnSubscribeMenu();
            }
        }


        // The previous scene is remembered so the next switch to loading knows what to
        // unsubscribe; whether it is a game scene is kept too, as the lookups above find only
        // loaded scenes.
        LastSceneIndex = arg1.buildIndex;
        LastSceneGame = arg1.buildIndex == GameIndex || arg1.buildIndex == HangarIndex || arg1.buildIndex == DepotIndex;
    }

    void FREERUN_GAME_FinishTutor()
    {
    }

    void UnlockPioneer() //«Pioneer»
    {
    }

    void UnlockBestFriend() //«Best Friend»
    {

        unlockedCharactersCount = unlockedCharactersCount + 1;
    }

    #region Characters Achieve

    void UnlockBestFriend(int id, bool isConsumable) //«Best Friend»
    {
        
        // Non-consumable purchases with ids 3 to 7 also run the Street Gang check; when called
        // through CheckPurchase, that check then runs a second time.
        if (!isConsumable && id >=3 && id <= 7)
        {
            UnlockStreetGang(id, isConsumable);
        }

        if (!isConsumable && id == 8)
        {
        }
    
    }
    void UnlockStreetGang(int id, bool isConsumable) //«Street Gang»
    {

        int CharacterCount = 0;
        // Checks the flags Character1Bought to Character5Bought; a flag counts only when it equals
        // 1.
        for (int k = 1; k < 6; k++)
        {
            if (PlayerPrefsHelper.GetInt("Character" + k + "Bought", 0) == 1)
            {
                CharacterCount++;
            }
        }

        if (CharacterCount >= 1)
        {
        }
    }

    #endregion

    void CheckMillion()
    {
    }

    #region Modes Achieve

    void ChooseFRMode_PurchaseModeCheck()
    {
        // Locations 0 and 1 are each checked with mode index 5; only the one matching
        // ChosenLocation can pass.
        CheckOpenAllModes("BossConstruction", 0, 5);
        CheckOpenAllModes("BossTrainingBase", 1, 5);
    }

    void ThirdPersonCharacter_LeapOfFaith()
    {
    }

    #endregion

    #region Action Achieve

    void ActionsChecker(Animator animator, ActionEvents.Actions action)
    {

        // Only the Player animator found by InitPlayerAnimator is counted; actions from other
        // animators are ignored.
        if (animator.GetInstanceID() != m_Animator.GetInstanceID())
        {
            return;
        }

        if (action == ActionEvents.Actions.JumpDown)
        {
            Debug.Log("SteamAchievement: SpeedY = " + animator.GetFloat("SpeedY"));
            // The threshold works out to -0.8 × deathVelocity: with deathVelocity 10 it is -8, so
            // any SpeedY above -8 passes.
            if (animator.GetFloat("SpeedY") > -deathVelocity + deathVelocity*0.2f)
            {
            }
        }


        // These four kinds of jump all count toward the jump target.
        if (action == ActionEvents.Actions.JumpOnTheSpot || action == ActionEvents.Actions.Dive || action == ActionEvents.Actions.JumpTrick0 || action == ActionEvents.Actions.JumpTrick1)
        {
            JumpCount = JumpCount + 1;

            // With step 300 and 300 remaining, the check first passes on the 300th jump this
            // session, then at 600, 900 and so on.
            if (JumpCount % jumpStep == 0 && JumpCount >= JumpCountLast)
            {
            }
        }

        if (action == ActionEvents.Actions.Slide)
        {
            SlideCount = SlideCount + 1;

            if (SlideCount % slideStep == 0 && SlideCount >= SlideCountLast)
            {
            }


        }


    }

    /// <summary>
    /// Picking the tracked character again extends the streak; any other pick restarts the streak
    /// with the new character.
    /// </summary>
    void FREERUN_GAME_ChosenCharacter(int characterIndex)
    {
        if (characterIndex == UsableCharacterIndex)
        {
            UsableCharacterCount = UsableCharacterCount + 1;

            // With a target of 5 and nothing stored, the fifth pick in a row reaches
            // UsableCharacterCountLast.
            if (UsableCharacterCount >= UsableCharacterCountLast)
            {
            }
        }
        else
        {
            ResetAchieve(characterIndex);
        }

        Debug.Log("UsableCharacterCount: " + UsableCharacterCount + " / UsableCharacterCountLast: " + UsableCharacterCountLast);
    }

    /// <summary>
    /// Restarts the streak at 1 for the new character and clears the stored total, so the full
    /// target applies again; SavePreferences later adds the session count to that zero.
    /// </summary>
    private void ResetAchieve(int newIndex)
    {
        UsableCharacterCountLast = Achievement_UsableCharacterCount;
        UsableCharacterIndex = newIndex;
        PlayerPrefsHelper.SetInt("UsableCharacterIndex", newIndex);
        UsableCharacterCount = 1;
        PlayerPrefsHelper.SetInt("Achievement_UsableCharacterCount", 0);
    }

    #endregion

    #region Missions Achieve

    /// <summary>
    /// Counts unlocked flags for modes 0 to modeIndex inclusive, and only when locaIndex is the
    /// chosen location; otherwise the count stays 0.
    /// </summary>
    void CheckOpenAllModes(string SteamID, int locaIndex, int modeIndex)
    {
        int ModesLevelCount = 0;

        if (locaIndex == PlayerPrefsHelper.GetInt("ChosenLocation", 0))
        {
            for (int j = 0; j <= modeIndex; j++)
            {
                if (PlayerPrefsHelper.GetBool("ChosenLocation_" + locaIndex + "_ChosenMode_" + j + "_UnLocked") == true)
                {
                    ModesLevelCount = ModesLevelCount + 1;
                }
            }
        }

        // For example, modeIndex 5 checks six modes and passes when five of them are unlocked.
        if (ModesLevelCount >= modeIndex)
        {
        }
    }

    void CharacterChoose_OpenCharacter()
    {
    }

    #endregion

    void CheckPurchase(int id, bool isConsumable)
    {
        UnlockBestFriend(id, isConsumable);
        UnlockStreetGang(id, isConsumable);
        CheckMillion();    
    }

}
