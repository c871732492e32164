/*
 * Drives a staged tutorial in which each stage is a group of objects. ChangeStage shows one group
 * or hides them all while easing or setting Time.timeScale, and Update polls input to hide the
 * current stage once the player performs its action. Trigger zones call ChangeStage to show later
 * stages, and the stage index is persisted in GameStats. currentVisual records whether a stage is
 * showing, so calls alternate between showing and hiding.
 */
using Luminosity.IO;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialSettings : MonoBehaviour
{
    public static TutorialSettings instance;

    [Serializable]
    public class TutorialStagesObject
    {
        public GameObject[] element;
    }

    public TutorialStagesObject[] stages = new TutorialStagesObject[3];

    bool rightSwipe;
    bool leftSwipe;

    bool currentVisual = true;

    private void OnEnable()
    {
        instance = this;
        // currentVisual is set to the opposite of the following call's active flag so that call
        // passes the change guard: a selected tutorial starts with stage 0 shown, otherwise every
        // group is hidden.
        if(GameStats.GetSelectedTutorial())
        {
            GameStats.SetTutorialStage(0);
            currentVisual = false;
            ChangeStage(GameStats.GetTutorialStage(), true, 1, 1);
        }
        else
        {
            currentVisual = true;
            ChangeStage(3, false, 1, 1);
        }
    }

    private void OnDisable()
    {
        instance = null;
    }

    public void ChangeStage(int value, bool active, float newTimeScale, float time)
    {
        // Calls that do not change visibility are ignored entirely, including their time-scale
        // request.
        if (currentVisual != active)
        {
            currentVisual = active;

            // A nonzero time eases timeScale over that many real seconds, unless a tween on this
            // object is already running; a zero time cancels any tween and sets the value at once.
            if (Mathf.Abs(time) >= Mathf.Epsilon)
            {
                if (!LeanTween.isTweening(gameObject))
                {
                    LeanTween.value
                        (
                           gameObject,
                           ChangeTimeScale,
                           Time.timeScale,
                           newTimeScale,
                           time
                        )
                        .setIgnoreTimeScale(true)
                        .setEase(LeanTweenType.easeOutCubic);
                }
            }
            else
            {
                if (LeanTween.isTweening(gameObject))
                {
                    LeanTween.cancel(gameObject);
                }
                ChangeTimeScale(newTimeScale);
            }

            // Showing enables only group value and stores it as the stage; hiding disables every
            // group and leaves the stored stage as it was.
            if (active)
            {
                for (int i = 0; i < stages.Length; i++)
                {
                    for (int j = 0; j < stages[i].element.Length; j++)
                    {
                        if (value != i)
                        {
                            stages[i].element[j].SetActive(false);
                        }
                        else
                        {
                            stages[i].element[j].SetActive(true);
                        }
                    }
                }

                GameStats.SetTutorialStage(value);
            }
            else
            {
                for (int i = 0; i < stages.Length; i++)
                {
                    for (int j = 0; j < stages[i].element.Length; j++)
                    {
                        stages[i].element[j].SetActive(false);
                    }
                }
            }
        }
    }

    void ChangeTimeScale(float value)
    {
        Time.timeScale = value;
    }

    void Update()
    {
        // Each branch hides the prompt for the stored stage once its input appears, resetting the
        // time scale to 1 at once; the stage number itself advances only through later ChangeStage
        // calls.
        if (GameStats.GetTutorialStage() == 0)
        {
            if (InputManager.GetAxis("Vertical", PlayerID.One) > 0)
            {
                ChangeStage(0, false, 1, 0);
            }
        }

        else if (GameStats.GetTutorialStage() == 1)
        {
            if (InputManager.GetAxis("LookHorizontal", PlayerID.One) > 0
            || InputManager.GetAxis("Horizontal", PlayerID.One) > 0)
            {
                // The swipe flags are never cleared here, so once set they keep satisfying the
                // check on later frames.
                rightSwipe = true;
            }

            if (rightSwipe)
            {
                ChangeStage(1, false, 1, 0);
            }
        }

        else if (GameStats.GetTutorialStage() == 2)
        {
            if (InputManager.GetAxis("LookHorizontal", PlayerID.One) < 0
            || InputManager.GetAxis("Horizontal", PlayerID.One) < 0)
            {
                leftSwipe = true;
            }

            if (leftSwipe)
            {
                ChangeStage(2, false, 1, 0);
            }
        }

        else if (GameStats.GetTutorialStage() == 3)
        {
            if (InputManager.GetButton("Jump", PlayerID.One))
            {
                ChangeStage(3, false, 1, 0);
            }
        }

        else if (GameStats.GetTutorialStage() >= 4)
        {
            if (InputManager.GetButton("Crouch", PlayerID.One))
            {
                ChangeStage(4, false, 1, 0);
            }
        }
    }
}
