/*
 * Waits for CustomResourcesManager to initialise, then handles the first launch and picks the
 * starting scene from tutorial progress.
 */
using CustomCode;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadNextScene: MonoBehaviour
{
	void OnEnable()
	{
		CustomResourcesManager.isInitPlugin(delegate() { Init(); });
	}

	void Init()
	{
		// On first launch, clears the cached gcc_configs key and logs analytics once.
		if (GameStats.GetFirstLaunch())
		{
			GameStats.SetFirstLaunch(false);

			PlayerPrefs.DeleteKey("gcc_configs");

			Analytics.FirstLaunch();
		}

		if (GameStats.GetTutorialComplete())
		{
			SceneManager.LoadScene("Menu");
		}
		else
		{
			// Before the tutorial, progress and selection are reset to zero.
			GameStats.SetLocation(0);
			GameStats.SetLevel(0, 0);
			GameStats.SetStage(0, 0);

			GameStats.SetSelectLevel(0, 0);
			GameStats.SetSelectStage(0, 0);

			SceneManager.LoadScene("FREERUN_GAME_UI");
		}
	}
}
