/*
 * Sets IsBlocked each frame: it is false only while the character is grounded and none of its
 * BaseAnimation clips is playing. The playing flag comes from the static onAnimationPlayingState
 * event.
 */
using UnityEngine;

public class AnimationControllerStates : MonoBehaviour
{
    public PlayerObjectObserver playerObjectObserver;

    private bool isPlayingAnimation;
    public bool IsBlocked;

    private void OnEnable()
    {
        BaseAnimation.onAnimationPlayingState += OnAnimationIsPlaying;
    }

    private void OnDisable()
    {
        BaseAnimation.onAnimationPlayingState -= OnAnimationIsPlaying;
    }

    private void OnAnimationIsPlaying(string player, bool isPlaying)
    {
        // The event is filtered by tag alone, so characters sharing a tag also share this playing
        // flag.
        if (playerObjectObserver.character.gameObject.tag == player)
        {
            isPlayingAnimation = isPlaying;
        }
    }

    private void Update()
    {
        if (playerObjectObserver.character.isGrounded && !isPlayingAnimation)
        {
            IsBlocked = false;
        }
        else
        {
            IsBlocked = true;
        }
    }
}
