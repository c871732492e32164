// Hears StateEvent.ClingChanged to hang the character on the side of a ledge and let go, and
// PlayerController calls OnJumpSidePressed() when jump is pressed while climbing: a jump sideways along the
// ledge, to the side of the horizontal input.
using Luminosity.IO;
using UnityEngine;

public class ClimbingSide : MonoBehaviour
{
    public PlayerObjectObserver playerObjectObserver;
    [Tooltip("Animator trigger of the side jump")]
    public string jumpSideAnimParam = "JumpSide";
    [Tooltip("Animator float that gets the side (-1 left, 1 right)")]
    public string sideAnimParam = "Side";
    [Tooltip("Distance of one side jump")]
    public float sideStep = 1f;

    private void OnEnable()
    {
        StateEvent.ClingChanged += ClingChanged;
    }

    private void OnDisable()
    {
        StateEvent.ClingChanged -= ClingChanged;
    }

    private void ClingChanged(Animator animator, bool cling)
    {
        if (animator != playerObjectObserver.characterAnimator)
        {
            return;
        }
        Character character = playerObjectObserver.character;
        if (cling)
        {
            character.ChangeState(CharacterState.States.Climb);
            character.rb.useGravity = false;
            character.rb.velocity = Vector3.zero;
        }
        else if (character.CharState == CharacterState.States.Climb)
        {
            character.rb.useGravity = true;
            character.ChangeState(CharacterState.States.Idle);
        }
    }

    public void OnJumpSidePressed()
    {
        Character character = playerObjectObserver.character;
        if (character.CharState != CharacterState.States.Climb)
        {
            return;
        }
        // Only the player steers; the rival gives no side input.
        float horizontal = character.gameObject.tag == "Player" ? InputManager.GetAxis("Horizontal", PlayerID.One) : 0;
        if (Mathf.Abs(horizontal) < 0.1f)
        {
            return;
        }
        float side = Mathf.Sign(horizontal);
        playerObjectObserver.characterAnimator.SetFloat(sideAnimParam, side);
        playerObjectObserver.characterAnimator.SetTrigger(jumpSideAnimParam);
        character.transform.position += character.transform.right * side * sideStep;
    }
}
