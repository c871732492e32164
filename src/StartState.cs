/*
 * Plays the start animation when ModelManager starts the game and zeroes the velocity. When
 * StateController detects that the animation has ended, it raises onEndAnimation, and for the
 * Player-tagged character it calls CallEndStartGameEvent, which lets PlayerController accept
 * input.
 */
using UnityEngine;

public class StartState : StateController
{
    public delegate void EndAnimationEventHandler();
    public static event EndAnimationEventHandler onEndAnimation;
    
    private void OnEnable()
    {
        ModelManager.StartGameEvent += StartGame;
    }

    private void OnDisable()
    {
        ModelManager.StartGameEvent -= StartGame;
    }

    private void StartGame()
    {
        RunAnimation();
        playerObjectObserver.character.rb.velocity = Vector3.zero;
        
    }
    protected override void OnEndAnimation()
    {
        if(onEndAnimation != null)
        {
            onEndAnimation.Invoke();
        }

        if (playerObjectObserver.character.gameObject.tag == "Player")
        {
            ModelManager.CallEndStartGameEvent();
        }

        // Velocity is zeroed again at the end, for every tag.
        playerObjectObserver.character.rb.velocity = Vector3.zero;
    }
}
