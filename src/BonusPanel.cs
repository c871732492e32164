/*
 * Runs a two-reel bonus roulette. On show it fills an upper and a lower pool with bars, each given
 * a settings entry drawn by weighted random choice, and Activate spins both reels with coroutines
 * that shift every bar one slot per step while the steps slow down. When a reel stops, the bar
 * resting at the local origin decides that reel's result, which is written to GameStats and marked
 * by the reel's flag. UpdateInfo opens BonusWinPanel once both flags are set and then clears them.
 * The flags also gate escape, re-activation and the buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UIManager;
using UnityEngine;

public class BonusPanel : Panel
{
    [SerializeField] CommonBonusSettings commonBonusSettings;
    [SerializeField] CommonBonusUpSettings commonBonusUpSettings;
    [SerializeField] CommonBonusDownSettings commonBonusDownSettings;

    /// <summary>
    /// Number of spin steps for the current activation, drawn in Activate and read by all three
    /// coroutines.
    /// </summary>
    int currentTime;

    /// <summary>
    /// Set when the matching reel's coroutine has finished and stored its result; cleared on show
    /// and after the win panel opens.
    /// </summary>
    bool activateDown;
    bool activateUp;

    public override void ShowPanel()
    {
        base.ShowPanel();

        // Resetting here and rebuilding both pools means each showing starts with freshly drawn
        // bars and no finished reel.
        currentTime = 0;
        activateDown = false;
        activateUp = false;

        CreateUpPool();
        CreateDownPool();

        commonBonusSettings.backButton.SetActive(true);
        commonBonusSettings.rouletteButton.SetActive(true);
    }
    public override void EscapePanel()
    {
        base.EscapePanel();

        // Escape closes the panel only when neither reel has a recorded finish; once one has
        // stopped, escape is ignored until UpdateInfo clears the flags.
        if (!activateUp && !activateDown)
        {
            CloseRouletteScreen();
        }
    }

    public void CloseRouletteScreen()
    {
        PanelManager.Instance.ClosePanel(typeof(BonusPanel));
    }

    /// <summary>
    /// Destroys the previous bars, then places poolCount bars at startValue + i * delay, calling
    /// ShowInfoPanel right after each CreateBar with a freshly drawn entry; e.g. startValue -400,
    /// delay 100 and 9 bars give positions -400 to 400.
    /// </summary>
    void CreateUpPool()
    {
        commonBonusUpSettings.respectBonusInfoPool.DestroyAllBars();
        for (int i = 0; i < commonBonusSettings.poolCount; i++)
        {
            commonBonusUpSettings.respectBonusInfoPool.CreateBar(commonBonusUpSettings.respectBonusPrefab, new Vector3(commonBonusUpSettings.startValue + i * commonBonusUpSettings.delay, 0));
            commonBonusUpSettings.respectBonusInfoPool.ShowInfoPanel(RandomUpProbability());
        }
    }

    /// <summary>
    /// Total of all weights, used as the draw range in RandomUpProbability.
    /// </summary>
    float MaxUpProbability()
    {
        float temp = 0;

        for (int i = 0; i < commonBonusUpSettings.bonusSettings.Count; i++)
        {
            temp += commonBonusUpSettings.bonusSettings[i].probability;
        }

        return temp;
    }
    /// <summary>
    /// Weighted draw: picks a float in [0, total] and returns the first entry whose running sum
    /// reaches it. With weights 1, 3 and 6 (total 10), a draw of 2.5 skips index 0 (sum 1) and
    /// returns index 1 (sum 4). An empty list yields null.
    /// </summary>
    BonusUpSettings RandomUpProbability()
    {
        float temp = UnityEngine.Random.Range(0, MaxUpProbability());

        for (int i = 0; i < commonBonusUpSettings.bonusSettings.Count; i++)
        {
            if (temp <= SummaUpProbability(i))
            {
                return commonBonusUpSettings.bonusSettings[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Running sum of weights for indices 0 through value inclusive; with weights 1, 3, 6 and value
    /// 1 it returns 4.
    /// </summary>
    float SummaUpProbability(int value)
    {
        float temp = 0;

        for (int i = 0; i < commonBonusUpSettings.bonusSettings.Count; i++)
        {
            if (i <= value)
            {
                temp += commonBonusUpSettings.bonusSettings[i].probability;
            }
        }

        return temp;
    }

    /// <summary>
    /// Builds the lower reel the same way as CreateUpPool, from the down settings and their own
    /// startValue and delay.
    /// </summary>
    void CreateDownPool()
    {
        commonBonusDownSettings.respectBonusInfoPool.DestroyAllBars();
        for (int i = 0; i < commonBonusSettings.poolCount; i++)
        {
            commonBonusDownSettings.respectBonusInfoPool.CreateBar(commonBonusDownSettings.respectBonusPrefab, new Vector3(commonBonusDownSettings.startValue + i * commonBonusDownSettings.delay, 0));
            commonBonusDownSettings.respectBonusInfoPool.ShowInfoPanel(RandomDownProbability());
        }
    }

    float MaxDownProbability()
    {
        float temp = 0;

        for (int i = 0; i < commonBonusDownSettings.bonusSettings.Count; i++)
        {
            temp += commonBonusDownSettings.bonusSettings[i].probability;
        }

        return temp;
    }
    /// <summary>
    /// Same weighted draw as RandomUpProbability, over the down weights.
    /// </summary>
    BonusDownSettings RandomDownProbability()
    {
        float temp = UnityEngine.Random.Range(0, MaxDownProbability());

        for (int i = 0; i < commonBonusDownSettings.bonusSettings.Count; i++)
        {
            if (temp <= summaDownProbability(i))
            {
                return commonBonusDownSettings.bonusSettings[i];
            }
        }

        return null;
    }

    float summaDownProbability(int value)
    {
        float temp = 0;

        for (int i = 0; i < commonBonusDownSettings.bonusSettings.Count; i++)
        {
            if (i <= value)
            {
                temp += commonBonusDownSettings.bonusSettings[i].probability;
            }
        }

        return temp;
    }

    /// <summary>
    /// Integer Random.Range excludes its maximum, so the default 20..25 gives 20 to 24 steps. The
    /// step count is shared, so both reels run the same number of steps on the same schedule.
    /// </summary>
    public void Activate()
    {
        AudioManager.Instance.PlayTap();
        currentTime = UnityEngine.Random.Range(commonBonusSettings.rouletteTime.x, commonBonusSettings.rouletteTime.y);

        // A reel whose flag is already set is not spun again; the counter sound runs only
        // alongside the upper reel.
        if (!activateUp)
        {
            StartCoroutine(RespectUpTransform());
            StartCoroutine(RespectSound());
        }

        if (!activateDown)
        {
            StartCoroutine(respectDownTransform());
        }

        // Buttons are hidden only when neither reel has finished; ShowPanel turns them back on.
        if (!activateUp && !activateDown)
        {
            commonBonusSettings.backButton.SetActive(false);
            commonBonusSettings.rouletteButton.SetActive(false);
        }
    }

    /// <summary>
    /// Plays a counter tick on the same schedule as the reel steps (waits of speed * i), then a
    /// drum roll after the last step.
    /// </summary>
    IEnumerator RespectSound()
    {
        for (int i = 0; i < currentTime; i++)
        {
            yield return new WaitForSecondsRealtime(commonBonusSettings.speed * i);
            AudioManager.Instance.PlayCounter();
        }

        AudioManager.Instance.PlayDrumAndRoll();
    }

    /// <summary>
    /// Each step i moves bar k to slot (k + 1 + i) % poolCount, one slot further than the previous
    /// step. Tween time and wait both equal speed * i, so steps lengthen; with speed 0.01 and 20
    /// steps the waits add up to 0.01 * 190 = 1.9 s of real time, unaffected by timeScale.
    /// </summary>
    IEnumerator RespectUpTransform()
    {
        float temp = 0;

        for (int i = 0; i < currentTime; i++)
        {
            for (int j = 0; j < commonBonusUpSettings.respectBonusInfoPool.objectPools.Count; j++)
            {
                for (int k = 0; k < commonBonusUpSettings.respectBonusInfoPool.objectPools[j].BarObject.Count; k++)
                {
                    // The bar wrapping to slot 0 is snapped to startValue instead of tweened, so
                    // it jumps back to the start rather than sliding across the others; with 9
                    // bars, bar 8 at step 0 gives (8 + 1) % 9 = 0.
                    if ((k + 1 + i) % commonBonusSettings.poolCount == 0)
                    {
                        commonBonusUpSettings.respectBonusInfoPool.objectPools[j].BarObject[k].gameObject.transform.localPosition = new Vector3(commonBonusUpSettings.startValue + (k + 1 + i) % commonBonusSettings.poolCount * commonBonusUpSettings.delay, 0);

                    }
                    else
                    {
                        LeanTween.moveLocal(commonBonusUpSettings.respectBonusInfoPool.objectPools[j].BarObject[k].gameObject, new Vector3(commonBonusUpSettings.startValue + (k + 1 + i) % commonBonusSettings.poolCount * commonBonusUpSettings.delay, 0), commonBonusSettings.speed * i).setIgnoreTimeScale(true);
                    }
                }
            }

            temp += commonBonusSettings.speed * i;
            yield return new WaitForSecondsRealtime(commonBonusSettings.speed * i);
        }

        // The result is the bar whose local position lies within 0.1 of the origin; if none does,
        // GameStats keeps its earlier value, and if several do, the last one scanned wins.
        for (int n = 0; n < commonBonusUpSettings.respectBonusInfoPool.objectPools.Count; n++)
        {
            for (int m = 0; m < commonBonusUpSettings.respectBonusInfoPool.objectPools[n].BarObject.Count; m++)
            {
                if (Vector3.Distance(commonBonusUpSettings.respectBonusInfoPool.objectPools[n].BarObject[m].gameObject.transform.localPosition, Vector3.zero) < .1f)
                {
                    GameStats.currentBonusUpSettings = commonBonusUpSettings.respectBonusInfoPool.objectPools[n].BarObject[m].GetComponent<RespectBonusUpInfoPanel>().GetBonusUpSettings();
                }
            }
        }

        // Setting the flag before UpdateInfo lets whichever reel finishes second open the win
        // panel.
        activateUp = true;
        UpdateInfo();
    }

    /// <summary>
    /// Mirror of RespectUpTransform for the lower reel, writing GameStats.currentBonusDownSettings.
    /// </summary>
    IEnumerator respectDownTransform()
    {
        float temp = 0;

        for (int i = 0; i < currentTime; i++)
        {
            for (int j = 0; j < commonBonusDownSettings.respectBonusInfoPool.objectPools.Count; j++)
            {
                for (int k = 0; k < commonBonusDownSettings.respectBonusInfoPool.objectPools[j].BarObject.Count; k++)
                {
                    if ((k + 1 + i) % commonBonusSettings.poolCount == 0)
                    {
                        commonBonusDownSettings.respectBonusInfoPool.objectPools[j].BarObject[k].gameObject.transform.localPosition = new Vector3(commonBonusDownSettings.startValue + (k + 1 + i) % commonBonusSettings.poolCount * commonBonusDownSettings.delay, 0);

                    }
                    else
                    {
                        LeanTween.moveLocal(commonBonusDownSettings.respectBonusInfoPool.objectPools[j].BarObject[k].gameObject, new Vector3(commonBonusDownSettings.startValue + (k + 1 + i) % commonBonusSettings.poolCount * commonBonusDownSettings.delay, 0), commonBonusSettings.speed * i).setIgnoreTimeScale(true);
                    }
                }
            }

            temp += commonBonusSettings.speed * i;
            yield return new WaitForSecondsRealtime(commonBonusSettings.speed * i);
        }

        for (int n = 0; n < commonBonusDownSettings.respectBonusInfoPool.objectPools.Count; n++)
        {
            for (int m = 0; m < commonBonusDownSettings.respectBonusInfoPool.objectPools[n].BarObject.Count; m++)
            {
                if (Vector3.Distance(commonBonusDownSettings.respectBonusInfoPool.objectPools[n].BarObject[m].gameObject.transform.localPosition, Vector3.zero) < .1f)
                {
                    GameStats.currentBonusDownSettings = commonBonusDownSettings.respectBonusInfoPool.objectPools[n].BarObject[m].GetComponent<RespectBonusDownInfoPanel>().GetBonusDownSettings();
                }
            }
        }

        activateDown = true;
        UpdateInfo();
    }


    /// <summary>
    /// Runs after each reel stops but acts only when both have, opening the win panel alongside
    /// this one and clearing the flags for the next spin.
    /// </summary>
    void UpdateInfo()
    {
        if (activateUp && activateDown)
        {
            PanelManager.Instance.OpenCooperativePanel(typeof(BonusWinPanel), UIManager.PanelPosition.Last);

            activateUp = false;
            activateDown = false;
        }
    }
}

/// <summary>
/// One entry of the upper reel: the sprites shown on a win, the value multiplied into the reward,
/// and its weight relative to the other entries.
/// </summary>
[Serializable]
public class BonusUpSettings
{
    public Sprite sign;
    public Sprite shining;
    public int value;
    public float probability;
}

/// <summary>
/// Upper reel setup: the bar pool and prefab, the weighted entries, the x position of slot 0
/// (startValue) and the spacing between slots (delay).
/// </summary>
[Serializable]
public class CommonBonusUpSettings
{
    public RespectBonusUpInfoPool respectBonusInfoPool;
    public GameObject respectBonusPrefab;
    public List<BonusUpSettings> bonusSettings = new List<BonusUpSettings>();
    public float startValue;
    public float delay;

}

/// <summary>
/// Lower reel entry: a multiplier value and its draw weight.
/// </summary>
[Serializable]
public class BonusDownSettings
{
    public int value;
    public float probability;
}

[Serializable]
public class CommonBonusDownSettings
{
    public RespectBonusDownInfoPool respectBonusInfoPool;
    public GameObject respectBonusPrefab;
    public List<BonusDownSettings> bonusSettings = new List<BonusDownSettings>();
    public float startValue;
    public float delay;
}

/// <summary>
/// Shared roulette tuning: the step range drawn in Activate, the per-step time factor speed, and
/// poolCount, which is both the bar count per reel and the slot modulus.
/// </summary>
[Serializable]
public class CommonBonusSettings
{
    public GameObject rouletteButton;
    public GameObject backButton;
    public Vector2Int rouletteTime = new Vector2Int(20, 25);
    public float speed = .01f;
    public int poolCount = 9;
}
