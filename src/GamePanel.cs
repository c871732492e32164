/*
 * Runs the in-round heads-up display. When shown, it loads the current level's settings, sets up
 * the timer, the player and rival checkpoint counters and the mini-map markers, picks music, and
 * starts the round either at once or after a level banner and a delayed go call. Each frame,
 * UpdatePanel counts the timer down, checks whether the player or the rival has reached its
 * checkpoint target, moves the mini-map markers and advances the hint timers. Checkpoints, time
 * bonuses, tricks and win or lose outcomes arrive as static ModelManager events subscribed in
 * SubscribePanel, and they change the shared counters that the per-frame checks read. Win and Lose
 * both stop the round and open the result panel two real-time seconds later.
 */
using System;
using UIManager;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TypeReferences;
using LocalizeSpace;
using Luminosity.IO;

/// <summary>
/// The ready flag gates the timer, the win and lose checks, hint timing and the pause on
/// backgrounding. Begin sets it in GenerateMode and Finish clears it when the round ends.
/// timerReady separately holds the countdown until the player's first input after
/// EndStartGameEvent.
/// </summary>
public class GamePanel : Panel
{
    #region Variables
    /// <summary>
    /// All mobile controllers.
    /// </summary>
    [SerializeField]
    private List<GameObject> mobileControllers = new List<GameObject>();
    /// <summary>
    /// All desktop controllers.
    /// </summary>
    [SerializeField]
    private List<GameObject> desktopControllers = new List<GameObject>();
    /// <summary>
    /// All game music.
    /// </summary>
    [SerializeField]
    private List<GameMusicGenerator> gameMusic = new List<GameMusicGenerator>();
    /// <summary>
    /// Timer panel info.
    /// </summary>
    [SerializeField]
    private TimerPanelInfo timerPanelInfo = new TimerPanelInfo();
    /// <summary>
    /// Animator for round panel.
    /// </summary>
    [SerializeField]
    private Animator roundAnimator;
    /// <summary>
    /// Round text.
    /// </summary>
    [SerializeField]
    private Text roundText;
    /// <summary>
    /// Checkpoint panel info.
    /// </summary>
    [SerializeField]
    private CheckPointPanelInfo checkPointPanelInfo = new CheckPointPanelInfo();
    /// <summary>
    /// Announcer go.
    /// </summary>
    [SerializeField]
    private AudioClip go;
    /// <summary>
    /// Announcer last checkpoint.
    /// </summary>
    [SerializeField]
    private AudioClip lastCheckPoint;
    /// <summary>
    /// Checkpoint run object.
    /// </summary>
    [SerializeField]
    private GameObject checkPointRunHint;
    /// <summary>
    /// Animator for all check point.
    /// </summary>
    [SerializeField]
    private Animator checkPointAnimator;
    /// <summary>
    /// Enemy panel info.
    /// </summary>
    [SerializeField]
    private CheckPointPanelInfo enemyPanelInfo = new CheckPointPanelInfo();
    /// <summary>
    /// Rival run hint object.
    /// </summary>
    [SerializeField]
    private GameObject rivalRunHint;
    /// <summary>
    /// Global checkpoint text.
    /// </summary>
    [SerializeField]
    private Text allCheckPoint;
    /// <summary>
    /// Mini map panel info.
    /// </summary>
    [SerializeField]
    private MiniMapPanelInfo miniMapPanelInfo = new MiniMapPanelInfo();
    /// <summary>
    /// Big map generator.
    /// </summary>
    [SerializeField]
    private BigMapGenerator bigMapGenerator;
    /// <summary>
    /// Hints panel info for action.
    /// </summary>
    [SerializeField]
    private HintPanelInfo hintPanelInfoForAction = new HintPanelInfo();
    /// <summary>
    /// Hints panel info for run.
    /// </summary>
    [SerializeField]
    private HintPanelInfo hintPanelInfoForRun = new HintPanelInfo();
    /// <summary>
    /// List of all panels that are open but do not display the Pause panel.
    /// </summary>
    [ClassExtends(typeof(Panel))]
    public ClassTypeReference[] panelsWithoutPause;

    /// <summary>
    /// Current mode settings.
    /// </summary>
    private LevelsInfo currentModeSettings;
    /// <summary>
    /// Current timer settings.
    /// </summary>
    private TimerSettings currentTimerSettings = new TimerSettings();
    /// <summary>
    /// Current checkpoint settings.
    /// </summary>
    private PointSettings currentCheckPointSettings = new PointSettings();
    /// <summary>
    /// Current enemy settings.
    /// </summary>
    private EnemySettings currentEnemySettings = new EnemySettings();
    /// <summary>
    /// Mini map enemy point generator.
    /// </summary>
    private MiniMapGenerator enemyPoint = new MiniMapGenerator();
    /// <summary>
    /// Mini map checkpoint point generator.
    /// </summary>
    private List<MiniMapGenerator> checkPoints = new List<MiniMapGenerator>();
    /// <summary>
    /// Panel ready state.
    /// </summary>
    private bool ready;
    /// <summary>
    /// Timer ready state.
    /// </summary>
    private bool timerReady;
    /// <summary>
    /// Current timer.
    /// </summary>
    private float currentTime;
    /// <summary>
    /// Current score.
    /// </summary>
    private float currentScore;
    /// <summary>
    /// Current time for combo score multiplier.
    /// </summary>
    private float currentMultiplyTime;
    /// <summary>
    /// Current speed for combo score multiplier.
    /// </summary>
    private float currentMultiplySpeed;
    /// <summary>
    /// Current checkpoint.
    /// </summary>
    private float currentCheckPoint;
    /// <summary>
    /// Current enemy checkpoint.
    /// </summary>
    private float currentEnemyCheckPoint;
    /// <summary>
    /// Current Music ID.
    /// </summary>
    protected int currentMusicID;
    /// <summary>
    /// Combo object.
    /// </summary>
    private GameObject comboObject;
    /// <summary>
    /// Score object.
    /// </summary>
    private GameObject scoreObject;
    /// <summary>
    /// Used add time.
    /// </summary>
    private bool usedAddTime;
    /// <summary>
    /// Rectangle mobile.
    /// </summary>
    [SerializeField]
    private RectTransform rectMobile;
    /// <summary>
    /// Shown by InAppReview only while GameStats.BoughtBoots is false.
    /// </summary>
    [SerializeField]
    private GameObject fullScreenButton;
    /// <summary>
    /// Trick time bonus.
    /// </summary>
    private float tricksBonus;
    /// <summary>
    /// Time trick Bonus.
    /// </summary>
    private float timeBonus;
    /// <summary>
    /// Selected tutorial state.
    /// </summary>
    private bool selectedTutorial;
    /// <summary>
    /// Set by EndStartGameEvent and reset to false in ShowPanel; until it is true, player input
    /// cannot start the countdown.
    /// </summary>
    private bool endStart;
    #endregion

    #region Start / Update
    /// <summary>
    /// GenerateMode must run before the music pick and the start branch, because both read
    /// currentModeSettings, which ModeReview loads inside it.
    /// </summary>
    public override void ShowPanel()
    {
        base.ShowPanel();

        InAppReview();

        // Touch controls are switched on and desktop controls off on every show; null entries in
        // either list are skipped.
        for (int i = 0; i < mobileControllers.Count; i++)
        {
            if (mobileControllers[i] != null)
            {
                mobileControllers[i].SetActive(true);
            }
        }
        for (int i = 0; i < desktopControllers.Count; i++)
        {
            if (desktopControllers[i] != null)
            {
                desktopControllers[i].SetActive(false);
            }
        }
        // Read before GenerateMode because the analytics choice there and the hint stage updates
        // depend on it.
        selectedTutorial = GameStats.GetSelectedTutorial();
        GenerateMode();
        // These three flags are reset only here, not in GenerateMode, so a regeneration through
        // GenerateEvent keeps their previous values.
        endStart = false;
        timerReady = false;
        usedAddTime = false;
        // The track is picked at random among the entries for the level's mode. Random.Range with
        // int bounds excludes the maximum, so with three entries currentMusicID is 0, 1 or 2. The
        // index refers to the filtered list, not to gameMusic.
        if (AudioManager.Instance && gameMusicGen(currentModeSettings.gameMode).Count > 0)
        {
            currentMusicID = UnityEngine.Random.Range(0, gameMusicGen(currentModeSettings.gameMode).Count);
            AudioManager.Instance.ApplySnapShot(gameMusicGen(currentModeSettings.gameMode)[currentMusicID].musicID);
        }
        // Free-run and tutorial rounds raise control and start-game right away; a normal level
        // first shows the level banner and calls CallGo 1.5 real-time seconds later.
        if (!GameStats.GetFreeRunMode())
        {
            if (selectedTutorial)
            {
                ModelManager.CallControlEvent(true);
                ModelManager.CallStartGameEvent();
            }
            else
            {
                CallRoundName();
                StartCoroutine(CallAction(() => CallGo(), 1.5f));
            }
        }
        else
        {
            ModelManager.CallControlEvent(true);
            ModelManager.CallStartGameEvent();
        }
        // On iPad the mobile rect keeps its width delta and gets a height delta of -100.
        if (rectMobile != null && Aspects.CurrentDevice == TypeOfDevice.ipad)
        {
            rectMobile.sizeDelta = new Vector2(rectMobile.sizeDelta.x, -100f);
        }
    }
    /// <summary>
    /// Turns the camera toward the rival when one exists, then shows the banner with the stored
    /// level index plus one, so index 0 reads as Level 1.
    /// </summary>
    private void CallRoundName()
    {
        if (ModelManager.instance.EnemyTransform())
        {
            ModelManager.CallLookAtPointEvent(ModelManager.instance.EnemyTransform().position);
        }
        roundText.text = Localizator.Instance.GetWord("Level") + " " + (GameStats.GetLevel(GameStats.GetLocation()) + 1);
        roundAnimator.SetTrigger("Active");
    }
    /// <summary>
    /// In CheckpointRun the banner shows the checkpoint hint word and the hint object; other modes
    /// show the Go word. For normal levels, control and start-game are raised only here, after the
    /// delay.
    /// </summary>
    private void CallGo()
    {
        checkPointRunHint.SetActive(currentModeSettings.gameMode == GameMode.CheckpointRun);
        if (currentModeSettings.gameMode == GameMode.CheckpointRun)
        {
            roundText.text = Localizator.Instance.GetWord("HintCheckPoint");
        }
        else
        {
            roundText.text = Localizator.Instance.GetWord("Go");
        }
        if (AudioManager.Instance)
        {
            AudioManager.Instance.Play(go);
        }
        roundAnimator.SetTrigger("Active");
        ModelManager.CallControlEvent(true);
        ModelManager.CallStartGameEvent();
    }
    /// <summary>
    /// Waits in real time so the delay still elapses while Time.timeScale is 0, for example with
    /// the pause panel open; a null action is ignored.
    /// </summary>
    private IEnumerator CallAction(Action action, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        if (action != null) action();
    }
    /// <summary>
    /// Records in GameStats that the offer came from the button on GamePanel, then opens the offer
    /// panel as the last panel.
    /// </summary>
    public void OpenFullScreenOffer()
    {

        GameStats.fullScreenFromButton = true;
        GameStats.sourceFullScreenOffer = "GamePanel";
        AudioManager.Instance.PlayTap();
        PanelManager.Instance.OpenCooperativePanel(typeof(FullScreenOfferPanel), PanelPosition.Last);
    }
    /// <summary>
    /// Reads the selected character's Tricks and Mastery values; timeBonus, taken from Mastery, is
    /// the time AddTricksTime adds per successful trick.
    /// </summary>
    public override void ReviewPanel()
    {
        base.ReviewPanel();
        tricksBonus = GameInfoParser.instance.GetCharacteristicInfoData((Characters)GameStats.GetCharacter(), CharacterData.Tricks);
        timeBonus = GameInfoParser.instance.GetCharacteristicInfoData((Characters)GameStats.GetCharacter(), CharacterData.Mastery);
    }
    /// <summary>
    /// The escape action goes through OpenPauseScreen, so the same panels that block the pause
    /// button block it here.
    /// </summary>
    public override void EscapePanel()
    {
        base.EscapePanel();
        OpenPauseScreen();
    }
    #endregion

    #region Generate Mode
    /// <summary>
    /// The review calls must keep this order. ModeReview loads currentModeSettings, which the next
    /// three read, and EnemyReview tests the currentCheckPointSettings that CheckPointReview sets.
    /// Begin then sets ready, and the markers are built from ModelManager's active checkpoints.
    /// </summary>
    private void GenerateMode()
    {
        ModeReview();
        TimerReview();
        CheckPointReview();
        EnemyReview();
        Begin();
        StartGenerateLevel();
        if (currentModeSettings != null && currentModeSettings.gameMode == GameMode.CheckpointRun && bigMapGenerator != null)
        {
            bigMapGenerator.StartGenerateLevel();
        }
        // Free-run and normal levels mark the tutorial complete here; a tutorial round is marked
        // complete only in Win or Lose.
        if (selectedTutorial)
        {
            Analytics.TutorialStart();
        }
        else if (GameStats.GetFreeRunMode())
        {
            Analytics.FreeRun_Start();
            GameStats.SetTutorialComplete(true);
        }
        else
        {
            Analytics.Level_Start();
            GameStats.SetTutorialComplete(true);
        }
    }
    #endregion

    #region Events Register
    /// <summary>
    /// Each handler added here is removed in UnsubscribePanel. The events are static, so a handler
    /// left attached would keep firing for this panel after it unsubscribes; keep the two lists
    /// paired.
    /// </summary>
    protected override void SubscribePanel()
    {
        base.SubscribePanel();
        ModelManager.AddCheckPointEvent += AddCheckPoint;
        ModelManager.AddCheckPointTimeEvent += AddCheckPointTime;
        ModelManager.AddAddTimePanelEvent += AddAddPanelTime;
        ModelManager.AddEnemyCheckPointEvent += AddEnemyCheckPoint;
        ModelManager.AddTricksTimeEvent += AddTricksTime;
        ModelManager.WinEvent += Win;
        ModelManager.LoseEvent += Lose;
        ModelManager.RemoveCheckPointTranformEvent += RemoveCheckPointTranform;
        ModelManager.AddCheckPointTranformEvent += AddCheckPointTranform;
        PlayerController.onChangeAnimation += TrickChange;
        ModelManager.GenerateEvent += GenerateMode;
        ModelManager.EndStartGameEvent += EndStartGame;
        InAppHandler.ReviewInformationInAppEvent += InAppReview;
    }
    protected override void UnsubscribePanel()
    {
        base.UnsubscribePanel();
        ModelManager.AddCheckPointEvent -= AddCheckPoint;
        ModelManager.AddCheckPointTimeEvent -= AddCheckPointTime;
        ModelManager.AddAddTimePanelEvent -= AddAddPanelTime;
        ModelManager.AddEnemyCheckPointEvent -= AddEnemyCheckPoint;
        ModelManager.AddTricksTimeEvent -= AddTricksTime;
        ModelManager.WinEvent -= Win;
        ModelManager.LoseEvent -= Lose;
        ModelManager.RemoveCheckPointTranformEvent -= RemoveCheckPointTranform;
        ModelManager.AddCheckPointTranformEvent -= AddCheckPointTranform;
        PlayerController.onChangeAnimation -= TrickChange;
        ModelManager.GenerateEvent -= GenerateMode;
        ModelManager.EndStartGameEvent -= EndStartGame;
        InAppHandler.ReviewInformationInAppEvent -= InAppReview;
    }
    /// <summary>
    /// Called on every show and whenever the in-app event fires, so the button hides as soon as
    /// BoughtBoots becomes true.
    /// </summary>
    private void InAppReview()
    {
        if (fullScreenButton != null)
        {
            fullScreenButton.SetActive(!GameStats.BoughtBoots);
        }
    }
    /// <summary>
    /// Only sets the flag TimerUpdate waits for; the countdown itself starts on the next qualifying
    /// input.
    /// </summary>
    private void EndStartGame()
    {
        endStart = true;
    }
    #endregion

    #region Score Controller
    /// <summary>
    /// Change current score.
    /// </summary>
    private void TrickChange(string player, string prevTrick, string newTrick)
    {
        // Events for the rival are ignored. A change of trick sends true to both the score and
        // trick-time events, and a repeat of the same trick sends false.
        if (player != "Enemy")
        {
            if (prevTrick != newTrick)
            {
                ModelManager.CallScoreEvent(true);
                ModelManager.CallTricksTimeEvent(true);
            }
            else
            {
                ModelManager.CallScoreEvent(false);
                ModelManager.CallTricksTimeEvent(false);
            }
        }
    }
    #endregion

    #region Map Controller
    /// <summary>
    /// Rebuilds the checkpoint marker list. Each active checkpoint gets a marker from pool slot 0,
    /// and the rival, when present, gets one from slot 1.
    /// </summary>
    private void StartGenerateLevel()
    {
        checkPoints.Clear();

        for (int i = 0; i < ModelManager.instance.activeCheckPoints().Count; i++)
        {
            MiniMapGenerator checkPoint = new MiniMapGenerator();
            checkPoint.globalPoint = ModelManager.instance.activeCheckPoints()[i];
            checkPoint.localPoint = LocalCheckPoint();
            checkPoints.Add(checkPoint);
        }
        if (ModelManager.instance.EnemyTransform() != null)
        {
            enemyPoint.globalPoint = ModelManager.instance.EnemyTransform();
            enemyPoint.localPoint = LocalEnemyPoint();
        }
    }
    /// <summary>
    /// Only the first entry whose transform matches is removed. Its marker returns to the pool and,
    /// in CheckpointRun, the big map drops the same transform. Nothing changes if no entry matches.
    /// </summary>
    private void RemoveCheckPointTranform(Transform trans)
    {
        for (int i = 0; i < checkPoints.Count; i++)
        {
            if (checkPoints[i].globalPoint == trans)
            {
                miniMapPanelInfo.miniMapPool.DestroyBar(checkPoints[i].localPoint.gameObject);
                checkPoints.RemoveAt(i);
                if (currentModeSettings.gameMode == GameMode.CheckpointRun && bigMapGenerator != null)
                {
                    bigMapGenerator.RemoveCheckPointTranform(trans);
                }
                return;
            }
        }
    }
    /// <summary>
    /// Adds a marker for a checkpoint that becomes active mid-round and mirrors it on the big map
    /// in CheckpointRun.
    /// </summary>
    private void AddCheckPointTranform(Transform trans)
    {
        MiniMapGenerator checkPoint = new MiniMapGenerator();
        checkPoint.globalPoint = trans;
        checkPoint.localPoint = LocalCheckPoint();
        checkPoints.Add(checkPoint);
        if (currentModeSettings != null && currentModeSettings.gameMode == GameMode.CheckpointRun && bigMapGenerator != null)
        {
            bigMapGenerator.AddCheckPointTranform(trans);
        }
    }
    /// <summary>
    /// Takes a marker from the pool and resets its scale to 1 before returning its RectTransform.
    /// Checkpoints use slot 0 with the target prefab, and the rival, in LocalEnemyPoint, uses slot
    /// 1 with the enemy prefab.
    /// </summary>
    private RectTransform LocalCheckPoint()
    {
        GameObject checkPoint = miniMapPanelInfo.miniMapPool.GetPoolElement(miniMapPanelInfo.targetPointPrefab, 0);
        checkPoint.transform.localScale = Vector3.one;
        return checkPoint.GetComponent<RectTransform>();
    }
    private RectTransform LocalEnemyPoint()
    {
        GameObject checkPoint = miniMapPanelInfo.miniMapPool.GetPoolElement(miniMapPanelInfo.enemyPointPrefab, 1);
        checkPoint.transform.localScale = Vector3.one;
        return checkPoint.GetComponent<RectTransform>();
    }
    /// <summary>
    /// Update mini map.
    /// </summary>
    private void MiniMapUpdate()
    {
        // Each marker is placed by projecting its world position through the mini-map camera,
        // scaling the screen point by coef and offsetting it by the character marker's local
        // position, so the character marker acts as the map origin.
        for (int i = 0; i < checkPoints.Count; i++)
        {
            Vector2 posMiniMap = RectTransformUtility.WorldToScreenPoint(ModelManager.instance.GetMiniMapCam(), checkPoints[i].globalPoint.position);
            posMiniMap *= miniMapPanelInfo.coef;
            posMiniMap += new Vector2(miniMapPanelInfo.character.localPosition.x, miniMapPanelInfo.character.localPosition.y);
            // The sprite shows height relative to the player. With changeHeight 3, a checkpoint 5
            // units higher gets upCheckPoint, one 5 units lower gets bottomCheckPoint, and one
            // within 3 units gets the plain sprite.
            if (checkPoints[i].globalPoint.position.y - ModelManager.instance.CharacterTransform().position.y > miniMapPanelInfo.changeHeight)
            {
                checkPoints[i].localPoint.gameObject.GetComponent<Image>().sprite = miniMapPanelInfo.upCheckPoint;
            }
            else if (checkPoints[i].globalPoint.position.y - ModelManager.instance.CharacterTransform().position.y < -miniMapPanelInfo.changeHeight)
            {
                checkPoints[i].localPoint.gameObject.GetComponent<Image>().sprite = miniMapPanelInfo.bottomCheckPoint;
            }
            else
            {
                checkPoints[i].localPoint.gameObject.GetComponent<Image>().sprite = miniMapPanelInfo.checkPoint;
            }
            // SetNativeSize runs every frame, so the halving below always starts from native size
            // and never compounds. Every marker except the one within 0.1 of the nearest active
            // checkpoint is drawn at half size.
            checkPoints[i].localPoint.gameObject.GetComponent<Image>().SetNativeSize();
            if (Vector3.Distance(ModelManager.instance.NearestActiveCheckPoints(ModelManager.instance.CharacterTransform().position), checkPoints[i].globalPoint.position) > 0.1f)
            {
                checkPoints[i].localPoint.gameObject.GetComponent<RectTransform>().sizeDelta = checkPoints[i].localPoint.gameObject.GetComponent<RectTransform>().sizeDelta / 2f;
            }
            // Clamping pins markers to the map edge: with rect (100, 80), a point at (150, -90) is
            // drawn at (100, -80).
            posMiniMap = new Vector2(Mathf.Clamp(posMiniMap.x, -miniMapPanelInfo.rect.x, miniMapPanelInfo.rect.x), Mathf.Clamp(posMiniMap.y, -miniMapPanelInfo.rect.y, miniMapPanelInfo.rect.y));
            checkPoints[i].localPoint.localPosition = posMiniMap;
        }
        // Rounded to whole meters, so 12.6 shows as 13m.
        miniMapPanelInfo.minDistance.text = Mathf.RoundToInt(distanceFromNearestCheckpoint()) + "m";
        if (enemyPoint.globalPoint != null)
        {
            Vector2 posMiniMap = RectTransformUtility.WorldToScreenPoint(ModelManager.instance.GetMiniMapCam(), enemyPoint.globalPoint.position);
            posMiniMap *= miniMapPanelInfo.coef;
            posMiniMap += new Vector2(miniMapPanelInfo.character.localPosition.x, miniMapPanelInfo.character.localPosition.y);
            posMiniMap = new Vector2(Mathf.Clamp(posMiniMap.x, -miniMapPanelInfo.rect.x, miniMapPanelInfo.rect.x), Mathf.Clamp(posMiniMap.y, -miniMapPanelInfo.rect.y, miniMapPanelInfo.rect.y));
            enemyPoint.localPoint.localPosition = posMiniMap;
            // The rival marker turns by the yaw difference between player and rival: a player at
            // 90 degrees and a rival at 30 give a z rotation of 60.
            enemyPoint.localPoint.localRotation = Quaternion.Euler(0, 0, ModelManager.instance.CharacterTransform().eulerAngles.y - enemyPoint.globalPoint.eulerAngles.y);
        }
        if (currentModeSettings != null && currentModeSettings.gameMode == GameMode.CheckpointRun && bigMapGenerator != null)
        {
            bigMapGenerator.MapUpdate();
        }
    }
    /// <summary>
    /// Straight-line distance from the character to the nearest active checkpoint position that
    /// ModelManager returns.
    /// </summary>
    public float distanceFromNearestCheckpoint()
    {
        return Vector3.Distance(ModelManager.instance.NearestActiveCheckPoints(ModelManager.instance.CharacterTransform().position), ModelManager.instance.CharacterTransform().position);
    }
    #endregion

    #region Mode Controller
    /// <summary>
    /// Mode review.
    /// </summary>
    private void ModeReview()
    {
        // Looks up the settings by free-run flag, location, and that location's stage and level,
        // using the values GameStats holds when GenerateMode runs.
        currentModeSettings = GameInfoParser.instance.LevelInfo(GameStats.GetFreeRunMode(), GameStats.GetLocation(), GameStats.GetStage(GameStats.GetLocation()), GameStats.GetLevel(GameStats.GetLocation()));
    }
    /// <summary>
    /// Returns a new list of the entries whose gameMode matches, in inspector order. An empty list
    /// means the mode has no music, which both ShowPanel and TimerUpdate check before indexing.
    /// </summary>
    private List<GameMusicGenerator> gameMusicGen(GameMode gameMode)
    {
        List<GameMusicGenerator> gameMusicList = new List<GameMusicGenerator>();
        for (int i = 0; i < gameMusic.Count; i++)
        {
            if (gameMusic[i].gameMode == gameMode)
            {
                gameMusicList.Add(gameMusic[i]);
            }
        }
        return gameMusicList;
    }
    #endregion

    #region Timer Controller
    /// <summary>
    /// Timer review.
    /// </summary>
    private void TimerReview()
    {
        // When the timer is off, currentTime becomes positive infinity. TimerUpdate does not run
        // then, and the win check reads the time only on timed levels.
        currentTimerSettings = currentModeSettings.timerSettings;
        timerPanelInfo.timerPanel.SetActive(currentTimerSettings.active);
        if (currentTimerSettings.active)
        {
            currentTime = currentTimerSettings.time;
            TimeSpan timer = TimeSpan.FromSeconds(currentTime);
            // Minutes are shown only from one minute up: 65.25 s formats as 01:05:250 and 5.25 s
            // as 05:250, before DeleteSymbol trims the last digit.
            if (timer.Minutes > 0)
            {
                timerPanelInfo.timerText.text = DeleteSymbol(string.Format("{0:D2}:{1:D2}:{2:D3}", timer.Minutes, timer.Seconds, timer.Milliseconds));
            }
            else
            {
                timerPanelInfo.timerText.text = DeleteSymbol(string.Format("{0:D2}:{1:D3}", timer.Seconds, timer.Milliseconds));
            }
        }
        else
        {
            currentTime = float.PositiveInfinity;
        }
    }
    /// <summary>
    /// Drops the final character, so three-digit milliseconds become two digits: 01:05:250 becomes
    /// 01:05:25. An empty string returns empty.
    /// </summary>
    private string DeleteSymbol(string value)
    {
        string correctValue = string.Empty;
        for (int i = 0; i < value.Length - 1; i++)
        {
            correctValue += value[i];
        }
        return correctValue;
    }
    #endregion

    #region CheckPoint Controller
    /// <summary>
    /// Check point review.
    /// </summary>
    private void CheckPointReview()
    {
        // The mini-map is shown only when checkpoints are active. With a rival, the player panel
        // moves to x = -320, otherwise to x = 0, and its y position is kept.
        currentCheckPointSettings = currentModeSettings.pointSettings;
        checkPointPanelInfo.checkPointPanel.SetActive(currentCheckPointSettings.active);
        miniMapPanelInfo.miniMap.SetActive(currentCheckPointSettings.active);
        if (currentModeSettings.enemySettings.active)
        {
            checkPointPanelInfo.checkPointPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-320f, checkPointPanelInfo.checkPointPanel.GetComponent<RectTransform>().anchoredPosition.y);
        }
        else
        {
            checkPointPanelInfo.checkPointPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, checkPointPanelInfo.checkPointPanel.GetComponent<RectTransform>().anchoredPosition.y);
        }
        if (currentCheckPointSettings.active)
        {
            // The counter is a float, so the fill ratio divides as float (0 of 5 gives 0). The
            // stored player count is also reset to 0 for this round.
            currentCheckPoint = 0;
            GameStats.SetPlayerCurrentCheckPoint(currentCheckPoint);
            checkPointPanelInfo.avatar.sprite = GameInfoParser.instance.GetSkinIcon((Characters)GameStats.GetCharacter(), (Skins)GameStats.GetSkin(GameStats.GetCharacter()));
            checkPointPanelInfo.avatar.SetNativeSize();
            // The avatar is drawn at a quarter of native size; a 256 by 256 sprite becomes 64 by
            // 64.
            checkPointPanelInfo.avatar.gameObject.GetComponent<RectTransform>().sizeDelta = checkPointPanelInfo.avatar.gameObject.GetComponent<RectTransform>().sizeDelta / 4f;
            checkPointPanelInfo.checkPointText.text = currentCheckPoint + "/" + currentCheckPointSettings.pointForWin;
            checkPointPanelInfo.checkPointProgress.fillAmount = currentCheckPoint / currentCheckPointSettings.pointForWin;
        }
    }
    #endregion

    #region Enemy Controller
    /// <summary>
    /// Enemy review.
    /// </summary>
    private void EnemyReview()
    {
        currentEnemySettings = currentModeSettings.enemySettings;
        enemyPanelInfo.checkPointPanel.SetActive(currentEnemySettings.active);
        if (currentCheckPointSettings.active)
        {
            // The rival's count is reset first, so a previous round's count is not subtracted.
            currentEnemyCheckPoint = 0;
            // The remaining-checkpoints text adds both targets plus one: with pointForWin 5 and
            // pointForLose 5 it starts at 11. pointForLose is included even when the rival is
            // inactive.
            allCheckPoint.text = (currentCheckPointSettings.pointForWin + currentEnemySettings.pointForLose + 1 - currentCheckPoint - currentEnemyCheckPoint).ToString();
            if (currentEnemySettings.active)
            {
                enemyPanelInfo.avatar.sprite = GameInfoParser.instance.GetSkinIcon(currentEnemySettings.character, currentEnemySettings.skin);
                enemyPanelInfo.avatar.SetNativeSize();
                enemyPanelInfo.avatar.gameObject.GetComponent<RectTransform>().sizeDelta = enemyPanelInfo.avatar.gameObject.GetComponent<RectTransform>().sizeDelta / 4f;
                GameStats.SetEnemyCurrentCheckPoint(currentEnemyCheckPoint);
                enemyPanelInfo.checkPointText.text = currentEnemyCheckPoint + "/" + currentEnemySettings.pointForLose;
                enemyPanelInfo.checkPointProgress.fillAmount = currentEnemyCheckPoint / currentEnemySettings.pointForLose;
            }
        }
    }
    #endregion

    #region Game State Controller
    /// <summary>
    /// Start check point, enemy and timer.
    /// </summary>
    private void Begin()
    {
        ready = true;
    }
    /// <summary>
    /// Finish check point, enemy and timer.
    /// </summary>
    private void Finish()
    {
        // Clearing ready stops TimerUpdate, the win and lose checks, the hint timers and the pause
        // on backgrounding. Win and Lose call it again, and a repeat call changes nothing.
        ready = false;
    }
    /// <summary>
    /// Start timer.
    /// </summary>
    private void BeginTimer()
    {
        timerReady = true;
    }
    /// <summary>
    /// Stop timer.
    /// </summary>
    private void FinishTimer()
    {
        timerReady = false;
    }
    #endregion

    #region For Updates
    /// <summary>
    /// The order decides ties. If player and rival reach their targets in the same frame, Finish
    /// clears ready and the rival check is skipped, so the player wins. A timeout in the same frame
    /// as the last checkpoint ends in a loss unless the add-time panel opens instead.
    /// </summary>
    public override void UpdatePanel()
    {
        base.UpdatePanel();
        TimerUpdate();
        CheckPointUpdate();
        EnemyUpdate();
        MiniMapUpdate();
        HintTimerUpdate();
    }
    /// <summary>
    /// Update hint timer.
    /// </summary>
    private void HintTimerUpdate()
    {
        if (ready)
        {
            // Each hint timer grows with frame time but is capped at its delay. Forward input
            // resets the run timer, and Jump or Crouch resets the action timer.
            hintPanelInfoForRun.currentTimeForHint = Mathf.Min(hintPanelInfoForRun.currentTimeForHint + Time.deltaTime, hintPanelInfoForRun.delay);
            hintPanelInfoForAction.currentTimeForHint = Mathf.Min(hintPanelInfoForAction.currentTimeForHint + Time.deltaTime, hintPanelInfoForAction.delay);
            if (InputManager.GetAxis("Vertical", PlayerID.One) > 0)
            {
                hintPanelInfoForRun.currentTimeForHint = 0f;
            }
            if (InputManager.GetButton("Jump", PlayerID.One) || InputManager.GetButton("Crouch", PlayerID.One))
            {
                hintPanelInfoForAction.currentTimeForHint = 0f;
            }
            if (!selectedTutorial)
            {
                // Outside the tutorial, the hints stage follows whether the run timer has reached
                // its delay, that is, whether forward input has been absent that long.
                TutorialSettings.instance.ChangeStage((int)TutorialType.Hints, (hintPanelInfoForRun.currentTimeForHint >= hintPanelInfoForRun.delay), 1f, 0f);
            }
        }
    }
    /// <summary>
    /// Update timer.
    /// </summary>
    private void TimerUpdate()
    {
        // The whole countdown is skipped while the add-time panel is open, so time does not run
        // during that offer.
        if (ready && currentTimerSettings.active && !PanelManager.Instance.IsActivePanel(typeof(AddTimePanel)))
        {
            if (endStart)
            {
                // After EndStartGameEvent, the first Jump, Crouch or forward input starts the
                // countdown; timerReady then stays set until the round ends.
                if (InputManager.GetButton("Jump", PlayerID.One) || InputManager.GetButton("Crouch", PlayerID.One) || InputManager.GetAxis("Vertical", PlayerID.One) > 0)
                {
                    BeginTimer();
                }
            }
            if (timerReady)
            {
                // Clamped at 0 so the displayed time never goes negative.
                currentTime = Mathf.Max(currentTime - Time.deltaTime, 0f);
                TimeSpan timer = TimeSpan.FromSeconds(currentTime);
                if (timer.Minutes > 0)
                {
                    timerPanelInfo.timerText.text = DeleteSymbol(string.Format("{0:D2}:{1:D2}:{2:D3}", timer.Minutes, timer.Seconds, timer.Milliseconds));
                }
                else
                {
                    timerPanelInfo.timerText.text = DeleteSymbol(string.Format("{0:D2}:{1:D3}", timer.Seconds, timer.Milliseconds));
                }
                // At zero, the add-time panel opens at most once per ShowPanel and only when
                // InterstitialManager reports a reward ready. If it closes without adding time,
                // currentTime is still 0, and the next update ends in a loss because usedAddTime
                // is already true.
                if (currentTime <= 0f)
                {
                    if (!usedAddTime && InterstitialManager.Instance.IsRewardReady)
                    {
                        usedAddTime = true;
                        PanelManager.Instance.OpenCooperativePanel(typeof(AddTimePanel), PanelPosition.Last);
                    }
                    else
                    {
                        Finish();
                        FinishTimer();
                        ModelManager.CallControlEvent(false);
                        ModelManager.CallLoseEvent();
                    }
                }
                timerPanelInfo.timerAnimator.SetFloat("CurrentTime", currentTime);
                // Once the remaining time drops to the selected entry's startValueForLastMusic,
                // the last-music snapshot is applied on every update from then on. The index check
                // skips this when the mode's filtered list is too short.
                if (AudioManager.Instance && currentMusicID < gameMusicGen(currentModeSettings.gameMode).Count && (currentTime <= gameMusicGen(currentModeSettings.gameMode)[currentMusicID].startValueForLastMusic))
                {
                    AudioManager.Instance.ApplySnapShot(gameMusicGen(currentModeSettings.gameMode)[currentMusicID].lastMusicID);
                }
            }
        }
    }
    /// <summary>
    /// Update check point.
    /// </summary>
    private void CheckPointUpdate()
    {
        if (currentCheckPointSettings.active)
        {
            // Reaching the target while ready ends the round; Finish clears ready so this block
            // runs only once. The count is clamped to the target for the star and analytics
            // values.
            if (ready && currentCheckPoint >= currentCheckPointSettings.pointForWin)
            {
                currentCheckPoint = currentCheckPointSettings.pointForWin;
                if (currentTimerSettings.active)
                {
                    FinishTimer();
                }
                Finish();
                ModelManager.CallControlEvent(false);
                if (currentTimerSettings.active)
                {
                    // Timed levels store the remaining time as the level record only when it beats
                    // the stored value, and the stars come from remaining time against starting
                    // time.
                    if (currentTime > GameStats.GetCurrentTimeFromLevel(GameStats.GetLocation(), GameStats.GetStage(GameStats.GetLocation()), GameStats.GetLevel(GameStats.GetLocation())))
                    {
                        GameStats.SetCurrentTimeFromLevel(GameStats.GetLocation(), GameStats.GetStage(GameStats.GetLocation()), GameStats.GetLevel(GameStats.GetLocation()), currentTime);
                    }
                    ModelManager.CallWinEvent(GameInfoParser.instance.StarForWinFromTime(currentTime, currentTimerSettings.time));
                }
                else if (currentEnemySettings.active)
                {
                    // Rival levels store the lead (player minus rival) only when it exceeds the
                    // record; a 5 to 3 finish stores 2 if the record is below 2.
                    if (currentCheckPoint - currentEnemyCheckPoint > GameStats.GetCurrentDifferenceFromLevel(GameStats.GetLocation(), GameStats.GetStage(GameStats.GetLocation()), GameStats.GetLevel(GameStats.GetLocation())))
                    {
                        GameStats.SetCurrentDifferenceFromLevel(GameStats.GetLocation(), GameStats.GetStage(GameStats.GetLocation()), GameStats.GetLevel(GameStats.GetLocation()), currentCheckPoint - currentEnemyCheckPoint);
                    }
                    ModelManager.CallWinEvent(GameInfoParser.instance.starForWinFromEnemy(currentCheckPoint, currentEnemyCheckPoint));
                }
                else
                {
                    ModelManager.CallWinEvent(GameInfoParser.instance.starForWinFromCheckPoint(currentCheckPoint, currentCheckPointSettings.pointForWin));
                }
            }
            // Lerp with t = Time.deltaTime closes about 1.7% of the remaining gap per frame at 60
            // fps, so the bar eases toward the true ratio instead of jumping.
            checkPointPanelInfo.checkPointProgress.fillAmount = Mathf.Lerp(checkPointPanelInfo.checkPointProgress.fillAmount, currentCheckPoint / currentCheckPointSettings.pointForWin, Time.deltaTime);
        }
    }
    /// <summary>
    /// Update enemy.
    /// </summary>
    private void EnemyUpdate()
    {
        if (currentCheckPointSettings.active)
        {
            // The rival reaching pointForLose ends the round as a loss, with the same single-run
            // guard through ready.
            if (ready && currentEnemySettings.active && (currentEnemyCheckPoint >= currentEnemySettings.pointForLose))
            {
                currentEnemyCheckPoint = currentEnemySettings.pointForLose;
                if (currentTimerSettings.active)
                {
                    FinishTimer();
                }
                Finish();
                ModelManager.CallControlEvent(false);
                ModelManager.CallLoseEvent();
            }
            // The rival bar eases the same way; it divides by pointForLose whenever checkpoints
            // are active.
            enemyPanelInfo.checkPointProgress.fillAmount = Mathf.Lerp(enemyPanelInfo.checkPointProgress.fillAmount, currentEnemyCheckPoint / currentEnemySettings.pointForLose, Time.deltaTime);
        }
    }
    #endregion

    #region Add Controller
    /// <summary>
    /// Add time from check point.
    /// </summary>
    private void AddCheckPointTime()
    {
        // Adds time only on timed levels with a positive bonus. Nothing caps it at the starting
        // time, so 2 s left plus a 5 s bonus gives 7 s.
        if (currentTimerSettings.active && currentTimerSettings.addTimeFromCheckpoint > 0)
        {
            currentTime += currentTimerSettings.addTimeFromCheckpoint;
            timerPanelInfo.addTimerText.text = "+" + currentTimerSettings.addTimeFromCheckpoint + " sec";
            timerPanelInfo.timerAnimator.SetTrigger("Active");
        }
    }
    /// <summary>
    /// Add time from add panel.
    /// </summary>
    private void AddAddPanelTime()
    {
        if (currentTimerSettings.active && currentTimerSettings.addTimeFromAddTimePanel > 0)
        {
            currentTime += currentTimerSettings.addTimeFromAddTimePanel;
            timerPanelInfo.addTimerText.text = "+" + currentTimerSettings.addTimeFromAddTimePanel + " sec";
            timerPanelInfo.timerAnimator.SetTrigger("Active");
        }
    }
    /// <summary>
    /// Add time from tricks.
    /// </summary>
    private void AddTricksTime(bool tricksSuccess)
    {
        // The bonus is the character's Mastery value read in ReviewPanel, added only for a
        // successful trick.
        if (tricksSuccess && currentTimerSettings.active && timeBonus > 0)
        {
            currentTime += timeBonus;
            // Shown with two decimals, so a bonus of 1.5 reads as +1.50 sec.
            timerPanelInfo.addTimerText.text = "+" + timeBonus.ToString("f2") + " sec";
            timerPanelInfo.timerAnimator.SetTrigger("Active");
        }
    }
    /// <summary>
    /// Add check point.
    /// </summary>
    private void AddCheckPoint()
    {
        if (currentCheckPointSettings.active)
        {
            // The remaining text is computed before the increment, so it lags one pickup. With
            // targets 5 and 5 it reads 11 at start, still 11 after the first pickup and 10 after
            // the second.
            allCheckPoint.text = (currentCheckPointSettings.pointForWin + currentEnemySettings.pointForLose + 1 - currentCheckPoint - currentEnemyCheckPoint).ToString();
            checkPointAnimator.SetTrigger("Active");

            // Saved right after the increment so the stored and displayed counts agree.
            currentCheckPoint++;
            GameStats.SetPlayerCurrentCheckPoint(currentCheckPoint);
            for (int i = 0; i < checkPointPanelInfo.addCheckPointText.Length; i++)
            {
                checkPointPanelInfo.addCheckPointText[i].text = "+1";
            }
            checkPointPanelInfo.checkPointText.text = currentCheckPoint + "/" + currentCheckPointSettings.pointForWin;
            checkPointPanelInfo.checkPointAnimator.SetTrigger("Active");
            // Counts are floats, so "one left" is tested with a tolerance. With pointForWin 5, the
            // last-checkpoint banner and clip play right after the fourth pickup.
            if (Math.Abs(currentCheckPointSettings.pointForWin - currentCheckPoint - 1) < 0.01f)
            {
                roundText.text = Localizator.Instance.GetWord("LastCheckPoint");
                roundAnimator.SetTrigger("Active");
                if (AudioManager.Instance)
                {
                    AudioManager.Instance.Play(lastCheckPoint);
                }
            }
            // The checkpoint hint hides after the first pickup and stays hidden.
            checkPointRunHint.SetActive(false);
        }
    }
    /// <summary>
    /// Add enemy check point.
    /// </summary>
    private void AddEnemyCheckPoint()
    {
        if (currentEnemySettings.active && currentCheckPointSettings.active)
        {
            // The rival pickup updates the shared remaining text with the same one-pickup lag.
            allCheckPoint.text = (currentCheckPointSettings.pointForWin + currentEnemySettings.pointForLose + 1 - currentCheckPoint - currentEnemyCheckPoint).ToString();
            currentEnemyCheckPoint++;
            GameStats.SetEnemyCurrentCheckPoint(currentEnemyCheckPoint);
            for (int i = 0; i < enemyPanelInfo.addCheckPointText.Length; i++)
            {
                enemyPanelInfo.addCheckPointText[i].text = "+1";
            }
            enemyPanelInfo.checkPointText.text = currentEnemyCheckPoint + "/" + currentEnemySettings.pointForLose;
            enemyPanelInfo.checkPointAnimator.SetTrigger("Active");
        }
    }
    #endregion

    #region Win / Lose Calculator
    /// <summary>
    /// If we won is activated.
    /// </summary>
    private void Win(int star)
    {
        // Runs through WinEvent, which CheckPointUpdate raises with the star count. It stores the
        // win and stars in GameInfoParser, reports analytics only when checkpoints are active, and
        // opens the result panel after 2 real-time seconds.
        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlayRandom(GameInfoParser.instance.GetCharacter()[GameStats.GetCharacter()].positivePhrase);
        }
        Finish();
        FinishTimer();
        GameInfoParser.instance.SetCurrentWin(true);
        GameInfoParser.instance.SetCurrentStar(star);
        // Tutorial rounds are marked complete here whatever the outcome; Lose does the same.
        if (selectedTutorial)
        {
            if (currentCheckPointSettings.active)
            {
                Analytics.TutorialEnd("Win", star.ToString(), currentCheckPoint + "/" + currentCheckPointSettings.pointForWin);
            }
            GameStats.SetTutorialComplete(true);
        }
        else if (currentCheckPointSettings.active)
        {
            Analytics.Level_End("Win", star.ToString(), currentCheckPoint + "/" + currentCheckPointSettings.pointForWin);
        }
        StartCoroutine(ActivateResultPanel(2f));
    }
    /// <summary>
    /// If we lose is activated.
    /// </summary>
    private void Lose()
    {
        // Handles losses raised by TimerUpdate and EnemyUpdate, recording a loss with 0 stars and
        // following the same analytics and result-panel path as Win.
        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlayRandom(GameInfoParser.instance.GetCharacter()[GameStats.GetCharacter()].negativePhrase);
        }
        Finish();
        FinishTimer();
        GameInfoParser.instance.SetCurrentWin(false);
        GameInfoParser.instance.SetCurrentStar(0);
        if (selectedTutorial)
        {
            if (currentCheckPointSettings.active)
            {
                Analytics.TutorialEnd("Lose", "0", currentCheckPoint + "/" + currentCheckPointSettings.pointForWin);
            }
            GameStats.SetTutorialComplete(true);
        }
        else if (currentCheckPointSettings.active)
        {
            Analytics.Level_End("Lose", "0", currentCheckPoint + "/" + currentCheckPointSettings.pointForWin);
        }
        StartCoroutine(ActivateResultPanel(2f));
    }
    #endregion

    #region Button Controller
    /// <summary>
    /// Open pause.
    /// </summary>
    public void OpenPauseScreen()
    {
        // Does nothing while any panel type in panelsWithoutPause is active. Setting
        // Time.timeScale to 0 makes Time.deltaTime 0, so the countdown, progress bars and hint
        // timers stop while paused.
        if (!ContainPanelWithoutPause)
        {
            AudioManager.Instance.PlayTap();
            Time.timeScale = 0f;
            PanelManager.Instance.OpenCooperativePanel(typeof(PausePanel), PanelPosition.Last);
        }
    }
    /// <summary>
    /// If result panel is activated.
    /// </summary>
    /// <param name="delay">Delay (seconds).</param>
    private IEnumerator ActivateResultPanel(float delay = 0f)
    {
        // The real-time wait lets the result panel still open if Time.timeScale is 0; a missing
        // PanelManager skips the open.
        yield return new WaitForSecondsRealtime(delay);
        if (PanelManager.Instance != null)
        {
            PanelManager.Instance.OpenCooperativePanel(typeof(ResultPanel), PanelPosition.Last);
        }
    }
    #endregion

    #region Checkers
    /// <summary>
    /// Applications the on pause.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        // Unity calls this when the app is paused or resumed; only a pause during a running round
        // opens the pause screen.
        if (pauseStatus && ready)
        {
            OpenPauseScreen();
        }
    }
    /// <summary>
    /// If contain panel without pause.
    /// </summary>
    private bool ContainPanelWithoutPause
    {
        get
        {
            // Returns true as soon as one listed panel type is active; an empty list never blocks
            // pausing.
            for (int i = 0; i < panelsWithoutPause.Length; i++)
            {
                if (PanelManager.Instance.IsActivePanel(panelsWithoutPause[i]))
                {
                    return true;
                }
            }
            return false;
        }
    }
    #endregion
}
