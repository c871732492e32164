// ApplyOverrides(animationName, clip), called by StateController and BaseAnimation, puts clip in the slot
// named animationName of an override controller made once over the character's animator controller.
using UnityEngine;

public class AnimationOverridesController : MonoBehaviour
{
    public PlayerObjectObserver playerObjectObserver;

    private AnimatorOverrideController overrideController;

    public void ApplyOverrides(string animationName, AnimationClip clip)
    {
        if (overrideController == null)
        {
            Animator animator = playerObjectObserver.characterAnimator;
            overrideController = new AnimatorOverrideController(animator.runtimeAnimatorController);
            animator.runtimeAnimatorController = overrideController;
        }
        overrideController[animationName] = clip;
    }
}
