/*
 * Base for animation-driven states. RunAnimation puts a random clip from baseAnimations into the
 * override controller and fires the trigger. Update watches animator layer 0 to see it enter and
 * then leave the configured state, calling OnEndAnimation once for each such exit. Setting isRun
 * in the Inspector starts one play for testing.
 */
using UnityEngine;

public class StateController : MonoBehaviour
{
    [SerializeField] protected BaseAnimations baseAnimations;
    [Header("Запустить анимацию для теста:")]
    public bool isRun;
    public PlayerObjectObserver playerObjectObserver;

    private bool isActiveCheckerAnimationState;
    private bool isPlaying;
    public bool IsPlaying => isPlaying;

    private void Update()
    {
        CheckEndAnimation();

        if (isRun)
        {
            isRun = false;
            RunAnimation();
        }
    }

    /// <summary>
    /// Ignored while a play is underway, so repeated events don't restart it. isPlaying clears only
    /// after the animator leaves the state.
    /// </summary>
    protected virtual void RunAnimation()
    {
        if (isPlaying)
            return;

        // animationClips needs at least one entry; the upper bound is exclusive, so any clip can
        // be chosen.
        int index = UnityEngine.Random.Range(0, baseAnimations.animationClips.Length);
        playerObjectObserver.animationOverridesController.ApplyOverrides(baseAnimations.animationName, baseAnimations.animationClips[index]);
        playerObjectObserver.characterAnimator.SetTrigger(baseAnimations.animationParameter);
        isPlaying = true;
    }

    /// <summary>
    /// Entering the state, with no transition running, arms the flag. The first later frame that is
    /// elsewhere or in a transition disarms it and calls OnEndAnimation, and then isPlaying is
    /// cleared.
    /// </summary>
    protected virtual void CheckEndAnimation()
    {
        AnimatorStateInfo info = playerObjectObserver.characterAnimator.GetCurrentAnimatorStateInfo(0);
        bool isStateTarget =
            info.IsName(baseAnimations.animatorLayerName + "." + baseAnimations.animatorStateName) &&
            !playerObjectObserver.characterAnimator.IsInTransition(0);

        if (isStateTarget && !isActiveCheckerAnimationState)
        {
            isActiveCheckerAnimationState = true;
        }
        else if (!isStateTarget && isActiveCheckerAnimationState)
        {
            isActiveCheckerAnimationState = false;

            OnEndAnimation();
            isPlaying = false;
        }
    }

    protected virtual void OnEndAnimation()
    {
        
    }
}
