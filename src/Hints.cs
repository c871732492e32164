/*
 * Declares plain serializable holders that group inspector-assigned UI references and tuning
 * values for the timer, combo, checkpoint, minimap, music and hint displays, with no logic of
 * their own.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UIManager;
using LocalizeSpace;

/// <summary>
/// Marking the class [Serializable] lets Unity show and save its public fields when an instance is
/// a field of a component.
/// </summary>
[Serializable]
public class TimerPanelInfo
{
    public GameObject timerPanel;
    public Animator timerAnimator;
    public Text timerText;
    public Text addTimerText;
}

[Serializable]
public class ComboPanelInfo
{
    public GameObject prefab;
    public ComboPool comboPool;
    public float time;
}

[Serializable]
public class CheckPointPanelInfo
{
    public GameObject checkPointPanel;
    public Image avatar;
    public Animator checkPointAnimator;
    public Text checkPointText;
    public Image checkPointProgress;
    /// <summary>
    /// Array of texts rather than a single one, so several added-checkpoint labels can be assigned
    /// in the inspector.
    /// </summary>
    public Text[] addCheckPointText;
}

//Инфа для миникарты
[Serializable]
public class MiniMapPanelInfo
{
    public GameObject miniMap;
    public MiniMapPool miniMapPool;
    public GameObject targetPointPrefab;
    public GameObject enemyPointPrefab;
    public Transform character;
    public Text minDistance;
    /// <summary>
    /// Defaults to 150 by 90 when the inspector gives no other value.
    /// </summary>
    public Vector2 rect = new Vector2(150, 90);
    public float changeHeight = 3f;
    public float coef = 0.1f;
    public Sprite upCheckPoint;
    public Sprite bottomCheckPoint;
    public Sprite checkPoint;
}

[Serializable]
public class MiniMapGenerator
{
    public Transform globalPoint;
    public RectTransform localPoint;
}

[Serializable]
public class GameMusicGenerator
{
    public GameMode gameMode;
    public MusicID musicID;
    public MusicID lastMusicID;
    /// <summary>
    /// Defaults to 5 unless set in the inspector.
    /// </summary>
    public float startValueForLastMusic = 5f;
}

[Serializable]
public class HintPanelInfo
{
    /// <summary>
    /// Defaults to 3, while currentTimeForHint starts at 0.
    /// </summary>
    public float delay = 3f; 
    public float currentTimeForHint = 0;
}
