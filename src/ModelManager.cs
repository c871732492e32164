// The controller of a level scene. It spawns the player and, where the level has one, the rival from the
// GameInfo prefabs, keeps the level's checkpoints and raises the static events the game panel, the states
// and the controllers listen to.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModelManager : MonoBehaviour
{
    public static ModelManager instance;
    /// <summary>
    /// True once the level of the current scene is built; LoadingPanel waits for it.
    /// </summary>
    public static bool isInit;

    public static event Action<int> WinEvent;
    public static event Action LoseEvent;
    public static event Action StartGameEvent;
    public static event Action EndStartGameEvent;
    public static event Action<bool> ControlEvent;
    public static event Action<Vector3> LookAtPointEvent;
    public static event Action<bool> ScoreEvent;
    public static event Action<bool> AddTricksTimeEvent;
    public static event Action AddAddTimePanelEvent;
    public static event Action AddCheckPointEvent;
    public static event Action AddCheckPointTimeEvent;
    public static event Action AddEnemyCheckPointEvent;
    public static event Action<Transform> AddCheckPointTranformEvent;
    public static event Action<Transform> RemoveCheckPointTranformEvent;
    public static event Action GenerateEvent;

    [Tooltip("Where the player is spawned")]
    public Transform playerStartPoint;
    [Tooltip("Where the rival is spawned, when the level has one")]
    public Transform enemyStartPoint;
    [Tooltip("Every checkpoint spot of the scene; a few of them are active at a time")]
    public List<CheckPoint> checkPoints = new List<CheckPoint>();
    [Tooltip("How many checkpoints are active at once")]
    public int countActiveCheckPoints = 3;
    public VirtualCameraManager virtualCameraManager;

    private LevelsInfo levelInfo;
    private GameObject player;
    private GameObject enemy;
    private CameraLink cameraLink;
    private readonly List<CheckPoint> active = new List<CheckPoint>();
    private int nextCheckPoint;
    private bool control;

    private void Awake()
    {
        instance = this;
        isInit = false;
        // The characters stand in the scene once it is loaded, as the scene-change listeners expect.
        Generate();
    }

    private void OnEnable()
    {
        ControlEvent += Control;
    }

    private void OnDisable()
    {
        ControlEvent -= Control;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
            isInit = false;
        }
    }

    private void Control(bool value)
    {
        control = value;
    }

    /// <summary>
    /// Builds the level of the current location, stage and level: spawns the characters and
    /// activates the first checkpoints.
    /// </summary>
    private void Generate()
    {
        levelInfo = GameInfoParser.instance.LevelInfo(GameStats.GetFreeRunMode(), GameStats.GetLocation(),
            GameStats.GetStage(GameStats.GetLocation()), GameStats.GetLevel(GameStats.GetLocation()));

        if (player != null) Destroy(player);
        if (enemy != null) Destroy(enemy);
        enemy = null;

        CharacterSettings characterSettings = GameInfoParser.instance.GetCharacterInfo((Characters)GameStats.GetCharacter());
        player = Spawn(characterSettings.prefab, playerStartPoint);
        cameraLink = player.GetComponentInChildren<CameraLink>();
        if (virtualCameraManager != null)
        {
            virtualCameraManager.ChangeFollow(cameraLink != null && cameraLink.follow != null ? cameraLink.follow : player.transform);
            virtualCameraManager.ChangeLookAt(cameraLink != null && cameraLink.lookAt != null ? cameraLink.lookAt : player.transform);
        }

        if (levelInfo.enemySettings.active)
        {
            enemy = Spawn(GameInfoParser.instance.GetEnemyPrefab(levelInfo.enemySettings.character), enemyStartPoint);
        }

        for (int i = 0; i < checkPoints.Count; i++)
        {
            checkPoints[i].gameObject.SetActive(false);
        }
        active.Clear();
        nextCheckPoint = 0;
        if (levelInfo.pointSettings.active)
        {
            for (int i = 0; i < countActiveCheckPoints && i < checkPoints.Count; i++)
            {
                ActivateNext();
            }
        }

        PointCompass();
        isInit = true;
        if (GenerateEvent != null) GenerateEvent();
    }

    private GameObject Spawn(GameObject prefab, Transform point)
    {
        GameObject character = Instantiate(prefab, point.position, point.rotation);
        // Ground checking is off in Character until someone turns it on; the level turns it on for
        // every character it spawns.
        character.GetComponent<Character>().ActiveCheckGround();
        return character;
    }

    /// <summary>
    /// Activates the next checkpoint spot in the list that is not active yet and returns it.
    /// </summary>
    private CheckPoint ActivateNext()
    {
        for (int n = 0; n < checkPoints.Count; n++)
        {
            CheckPoint point = checkPoints[nextCheckPoint % checkPoints.Count];
            nextCheckPoint++;
            if (!active.Contains(point))
            {
                active.Add(point);
                point.gameObject.SetActive(true);
                return point;
            }
        }
        return null;
    }

    /// <summary>
    /// Called by a checkpoint when a character enters it. The reached checkpoint is replaced by the
    /// next spot.
    /// </summary>
    public void ReachCheckPoint(CheckPoint point, GameObject character)
    {
        if (!control || !active.Contains(point))
        {
            return;
        }
        if (character == player)
        {
            if (AddCheckPointEvent != null) AddCheckPointEvent();
            if (AddCheckPointTimeEvent != null) AddCheckPointTimeEvent();
        }
        else if (enemy != null && character == enemy)
        {
            if (AddEnemyCheckPointEvent != null) AddEnemyCheckPointEvent();
        }
        else
        {
            return;
        }
        active.Remove(point);
        point.gameObject.SetActive(false);
        if (RemoveCheckPointTranformEvent != null) RemoveCheckPointTranformEvent(point.transform);
        CheckPoint next = ActivateNext();
        if (next != null && AddCheckPointTranformEvent != null) AddCheckPointTranformEvent(next.transform);
        PointCompass();
    }

    /// <summary>
    /// Hands the player's compass arrow the first active checkpoint; with none left it fades out, and a level
    /// without checkpoints has no compass.
    /// </summary>
    private void PointCompass()
    {
        lookat compass = player.GetComponentInChildren<lookat>(true);
        if (compass == null) return;
        compass.obj = active.Count > 0 ? active[0].transform : null;
        if (!levelInfo.pointSettings.active) compass.gameObject.SetActive(false);
    }

    public List<Transform> activeCheckPoints()
    {
        List<Transform> result = new List<Transform>();
        for (int i = 0; i < active.Count; i++)
        {
            result.Add(active[i].transform);
        }
        return result;
    }

    /// <summary>
    /// Position of the active checkpoint nearest to position; position itself when none is active.
    /// </summary>
    public Vector3 NearestActiveCheckPoints(Vector3 position)
    {
        Vector3 nearest = position;
        float min = float.MaxValue;
        for (int i = 0; i < active.Count; i++)
        {
            float distance = Vector3.Distance(active[i].transform.position, position);
            if (distance < min)
            {
                min = distance;
                nearest = active[i].transform.position;
            }
        }
        return nearest;
    }

    public Transform EnemyTransform()
    {
        return enemy != null ? enemy.transform : null;
    }

    public Transform CharacterTransform()
    {
        return player != null ? player.transform : null;
    }

    public Camera GetMiniMapCam()
    {
        return cameraLink != null ? cameraLink.miniMapCam : null;
    }

    #region Callers
    public static void CallWinEvent(int star)
    {
        if (WinEvent != null) WinEvent(star);
    }

    public static void CallLoseEvent()
    {
        if (LoseEvent != null) LoseEvent();
    }

    public static void CallStartGameEvent()
    {
        if (StartGameEvent != null) StartGameEvent();
    }

    public static void CallEndStartGameEvent()
    {
        if (EndStartGameEvent != null) EndStartGameEvent();
    }

    public static void CallControlEvent(bool value)
    {
        if (ControlEvent != null) ControlEvent(value);
    }

    public static void CallLookAtPointEvent(Vector3 point)
    {
        if (LookAtPointEvent != null) LookAtPointEvent(point);
    }

    public static void CallScoreEvent(bool value)
    {
        if (ScoreEvent != null) ScoreEvent(value);
    }

    public static void CallTricksTimeEvent(bool value)
    {
        if (AddTricksTimeEvent != null) AddTricksTimeEvent(value);
    }

    public static void CallAddTimePanelEvent()
    {
        if (AddAddTimePanelEvent != null) AddAddTimePanelEvent();
    }
    #endregion
}
