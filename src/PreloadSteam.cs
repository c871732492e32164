/*
 * Resets the time scale to 1 and, when load is set, loads the loading scene every two seconds
 * after a first two-second wait.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PreloadSteam : MonoBehaviour {

    public bool load;
    public GameObject _SteamManager;

    void Start()
    {
        Time.timeScale = 1;

        if (load)
            InvokeRepeating("Load", 2, 2);
    }

    void Load()
    {
        SceneManager.LoadScene("loading");
    }

}
