/*
 * A trigger zone that, when an object tagged Player enters, passes its stage, visibility and
 * time-scale settings to TutorialSettings.instance.
 */
using UnityEngine;

public class TutorialNextStage : MonoBehaviour
{
    public int stage;
    public bool active;

    public float currentTimescale = 1;
    public float time = 1;

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Player"))
        {
            TutorialSettings.instance.ChangeStage(stage, active, currentTimescale, time);
        }
    }
}
