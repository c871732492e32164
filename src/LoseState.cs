/*
 * On a lose event, the character tagged Player plays this state's animation, and the rigidbody is
 * stopped whatever the tag. On a win event, only a character tagged Enemy plays it and is stopped.
 */
using UnityEngine;

public class LoseState : StateController
{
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
        if (playerObjectObserver.character.gameObject.tag == "Enemy")
        {
            RunAnimation();
            playerObjectObserver.character.rb.velocity = Vector3.zero;
        }
    }

    private void Lose()
    {
        if (playerObjectObserver.character.gameObject.tag == "Player")
        {
            RunAnimation();
        }

        playerObjectObserver.character.rb.velocity = Vector3.zero;
    }
}
