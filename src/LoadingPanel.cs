/*
 * Drives the loading screen that sits between menu and gameplay. Each ShowPanel initializes the
 * store, then either runs the one-time first-show setup (version flag, copying selected stage and
 * level into the active ones, entering menu mode) or fills in the name, description and icon of
 * the mode about to be played. Load then picks logo or description visibility and starts an async
 * load of the "Menu" scene or one of "Game0" to "Game3", chosen by GameStats.inMenu and the
 * current location. When the scene is done, the menu path opens MenuPanel at once, while the game
 * path waits for ModelManager.isInit before opening GamePanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TypeReferences;
using UIManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingPanel : Panel
{
    /// <summary>
    /// Static, so the value persists across instances and scene loads for the life of the process;
    /// only the first ShowPanel takes the first-show branch.
    /// </summary>
    [SerializeField]
    private static bool startScene = true;

    [SerializeField]
    private Image loader;

    [SerializeField]
    private ModeInfo modeInfo;

    /// <summary>
    /// Range the loader fill is mapped onto: x is the fill at progress 0 and y the fill at progress
    /// 1.
    /// </summary>
    [SerializeField]
    private Vector2 percentLoad = new Vector2(0, 1);

    [SerializeField]
    private GameObject logo;

    [SerializeField]
    private GameObject gameInfoDiscription;

    [SerializeField]
    private GameObject loading;

    /// <summary>
    /// Passed to GameStats.GetVersion, and SetVersion(version, true) runs when that check is false.
    /// </summary>
    [SerializeField]
    private int version;

    private bool open;

    //Посекундная подгрузка - имитация
    [SerializeField]
    private float fakeTimeLoading = 2.5f;

    [SerializeField]
    private float fakeFrequencyLoading = 0.02f;

    static List<string> assetbundleLoaded = new List<string>();

    #region Panel

    public override void ShowPanel()
    {
        base.ShowPanel();

        open = false;

        // Runs on every show, before the first-show and mode-info branches.
        GenericSingletonClass<StoreManager>.Instance.Initialize();

        if (startScene)
        {
            if (!GameStats.GetVersion(version))
            {
                GameStats.SetVersion(version, true);
            }

            // Copies the selected stage and level of the current location into the active ones, so
            // the next run starts from what was selected.
            GameStats.SetStage(GameStats.GetLocation(), GameStats.GetSelectStage(GameStats.GetLocation()));
            GameStats.SetLevel(GameStats.GetLocation(), GameStats.GetSelectLevel(GameStats.GetLocation()));
            GameStats.SetFreeRunMode(false);
            // Makes LoadScene take the menu path on this first show.
            GameStats.inMenu = true;

            startScene = false;
        }
        else
        {
            // Each target is null-checked on its own, so any of the three mode fields may be left
            // unassigned.
            if (modeInfo.name != null)
                modeInfo.name.text = GameInfoParser.instance.GetModeName(GameStats.GetLocation(),
                    GameStats.GetStage(GameStats.GetLocation()), GameStats.GetLevel(GameStats.GetLocation()))
                        .ToUpper();

            if (modeInfo.discription != null)
                modeInfo.discription.text = GameInfoParser.instance.GetModeDiscription(GameStats.GetLocation(),
                    GameStats.GetStage(GameStats.GetLocation()), GameStats.GetLevel(GameStats.GetLocation()));

            if (modeInfo.icon != null)
                modeInfo.icon.sprite = GameInfoParser.instance.GetModeIcon(GameStats.GetLocation(),
                    GameStats.GetStage(GameStats.GetLocation()), GameStats.GetLevel(GameStats.GetLocation()));
        }

        Load();
    }
    #endregion Panel

    IEnumerator CallAction(Action action, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);

        action?.Invoke();
    }

    /// <summary>
    /// Free-run mode and the menu show the logo, and so does a game session with a tutorial
    /// selected; any other game session shows the game description instead. The loading indicator
    /// is switched on in every case.
    /// </summary>
    private void PanelActivate()
    {
        if (GameStats.GetFreeRunMode())
        {
            logo.SetActive(true);
            gameInfoDiscription.SetActive(false);
        }
        else if (!GameStats.inMenu)
        {
            if (GameStats.GetSelectedTutorial())
            {
                if (logo != null)
                    logo.SetActive(true);

                if (gameInfoDiscription != null)
                    gameInfoDiscription.SetActive(false);
            }
            else
            {
                if (logo != null)
                    logo.SetActive(false);

                if (gameInfoDiscription != null)
                    gameInfoDiscription.SetActive(true);
            }
        }
        else
        {
            if (logo != null)
                logo.SetActive(true);

            if (gameInfoDiscription != null)
                gameInfoDiscription.SetActive(false);
        }

        if (loading != null)
            loading.SetActive(true);
    }

    #region Loadings

    private void Load()
    {
        // The flag is cleared before the analytics call, so the first-launch event is sent only
        // once.
        if (GameStats.GetFirstLaunch())
        {
            GameStats.SetFirstLaunch(false);
            Analytics.FirstLaunch();
        }

        // Panel visuals are set before the scene load starts, so they are visible during the whole
        // load.
        PanelActivate();
        LoadScene();
    }

    private void LoadScene()
    {
        if (GameStats.inMenu)
            LoadMenu();
        else
            LoadGame();
    }

    private void LoadGame()
    {
        // A location outside 0 to 3 matches no case, so no scene load starts.
        switch (GameStats.GetLocation())
        {
            case 0: LoadGame0(); break;
            case 1: LoadGame1(); break;
            case 2: LoadGame2(); break;
            case 3: LoadGame3(); break;
        }
    }

    private void LoadGame0()
    {
        StartCoroutine(LoadingScene(OpenGamePanel, "Game0", percentLoad));
    }

    private void LoadGame1()
    {
        StartCoroutine(LoadingScene(OpenGamePanel, "Game1", percentLoad));
    }

    private void LoadGame2()
    {
        StartCoroutine(LoadingScene(OpenGamePanel, "Game2", percentLoad));
    }

    private void LoadGame3()
    {
        StartCoroutine(LoadingScene(OpenGamePanel, "Game3", percentLoad));
    }

    private void LoadMenu()
    {
        LoadMenuEnd();
    }

    private void LoadMenuEnd()
    {
        StartCoroutine(LoadingScene(OpenMenuPanel, "Menu", percentLoad));
    }

    #endregion Loadings

    #region Opens

    private void OpenMenuPanel()
    {
        PanelManager.Instance.OpenPanel(typeof(MenuPanel), PanelPosition.Last);
    }

    private void OpenGamePanel()
    {
        StartCoroutine(ModelManagerInit());
    }

    /// <summary>
    /// Polls ModelManager.isInit once per end of frame, then waits one more frame after it turns
    /// true before opening GamePanel at the First position.
    /// </summary>
    private IEnumerator ModelManagerInit()
    {
        while (!ModelManager.isInit)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();

        PanelManager.Instance.OpenPanel(typeof(GamePanel), PanelPosition.First);
    }

    #endregion Opens

    #region WaitForLoad

    /// <summary>
    /// Starts the async load at once, waits one realtime second, then updates the fill once per
    /// realtime second until isDone. The fill is percent.x + (percent.y - percent.x) * progress;
    /// with percent (0.2, 0.8) and progress 0.5 it is 0.2 + 0.6 * 0.5 = 0.5. The end callback runs
    /// only after the load has completed.
    /// </summary>
    private IEnumerator LoadingScene(Action end, string sceneName, Vector2 percent)
    {
        // The Application loads the Scene in the background as the current Scene runs.
        // This is particularly good for creating loading screens.
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName);

        // Realtime waits are not slowed by Time.timeScale; because completion is only checked once
        // per second, the callback can fire up to about a second after the scene is ready.
        yield return new WaitForSecondsRealtime(1);

        // Wait until the asynchronous scene fully loads
        while (!asyncLoad.isDone)
        {
            if (loader != null)
                loader.fillAmount = percent.x + (percent.y - percent.x) * asyncLoad.progress;

            yield return new WaitForSecondsRealtime(1);
        }

        // Run the event
        end?.Invoke();
    }

    #endregion WaitForLoad
}

/// <summary>
/// Targets filled by LoadingPanel.ShowPanel on shows after the first; any field may be null.
/// </summary>
[Serializable]
public class ModeInfo
{
    public Text name;
    public Text discription;
    public Image icon;
}
