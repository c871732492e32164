// PlayerController calls Active() while the crouch button is held, Deactive() otherwise. Crouching halves
// the capsule and sets the animator's crouch bool; standing up waits while the crouch detector sees
// something overhead.
using UnityEngine;

public class CrouchController : MonoBehaviour
{
    public PlayerObjectObserver playerObjectObserver;
    [Tooltip("Capsule scale while crouching")]
    public float crouchScale = 0.5f;
    public string crouchAnimParam = "Crouch";

    private bool crouched;

    public void Active()
    {
        if (crouched)
        {
            return;
        }
        crouched = true;
        playerObjectObserver.character.ChangeState(CharacterState.States.Crouch);
        playerObjectObserver.character.ScaleCapsule(crouchScale);
        playerObjectObserver.characterAnimator.SetBool(crouchAnimParam, true);
    }

    public void Deactive()
    {
        if (!crouched)
        {
            return;
        }
        if (playerObjectObserver.crouchDetector != null && playerObjectObserver.crouchDetector.IsCheck)
        {
            return;
        }
        crouched = false;
        playerObjectObserver.character.ScaleCapsule(1f);
        playerObjectObserver.characterAnimator.SetBool(crouchAnimParam, false);
        if (playerObjectObserver.character.CharState == CharacterState.States.Crouch)
        {
            playerObjectObserver.character.ChangeState(CharacterState.States.Idle);
        }
    }
}
