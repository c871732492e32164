/*
 * On a win event, the Player-tagged character plays this state's animation, and the velocity is
 * zeroed whatever the tag. On a lose event, only the Enemy-tagged character plays it and is
 * stopped. When the animation ends, the static onEndAnimation event is raised, without the start
 * state's extra step.
 */
using UnityEngine;

public class WinState : StateController
{
    public delegate void EndAnimationEventHandler();
    public static event EndAnimationEventHandler onEndAnimation;

    private void OnEnable()
    {
        ModelManager.WinEvent += Win;
        ModelManager.LoseEvent += Lose;
    }

    private void OnDisable()
    {
        ModelManager.WinEvent -= Win;
        ModelManager.LoseEvent -= Lose;
    }

    private void Win(int star)
    {
        if (playerObjectObserver.character.gameObject.tag == "Player")
        {
            RunAnimation();
            playerObjectObserver.character.rb.velocity = Vector3.zero;
        }
        playerObjectObserver.character.rb.velocity = Vector3.zero;
    }

    private void Lose()
    {
        if (playerObjectObserver.character.gameObject.tag == "Enemy")
            {
                RunAnimation();
                playerObjectObserver.character.rb.velocity = Vector3.zero;
            }
    }

    private void Start()
    {
    }

    protected override void OnEndAnimation()
    {
        if (onEndAnimation != null)
        {
            onEndAnimation.Invoke();
        }
    }
}
