// MoveChar(horizontal, vertical, rotation), called by PlayerController, runs and turns the body through its
// Rigidbody velocity. The input already carries the character's speed bonus (PlayerController adds the Speed
// characteristic to forward input; the rival's AIController gives its own speed), so moveSpeed is metres
// per second per unit of input.
using UnityEngine;

public class MoveAbility : MonoBehaviour
{
    public PlayerObjectObserver playerObjectObserver;
    [Tooltip("Metres per second per unit of input")]
    public float moveSpeed = 4f;
    [Tooltip("Degrees per second per unit of rotation input")]
    public float turnSpeed = 60f;
    [Tooltip("Metres per second up or down a ladder per unit of input")]
    public float ladderSpeed = 2f;
    [Tooltip("Speed factor while crouching")]
    public float crouchSpeed = 0.5f;
    [Tooltip("Animator float that gets the forward input")]
    public string forwardAnimParam = "Forward";

    public void MoveChar(float horizontal, float vertical, float rotation)
    {
        Character character = playerObjectObserver.character;
        Rigidbody rb = character.rb;

        if (character.CharState == CharacterState.States.OnLadder)
        {
            rb.velocity = Vector3.up * vertical * ladderSpeed;
            return;
        }
        if (character.CharState == CharacterState.States.Climb)
        {
            return;
        }

        // In the air or during a move the body keeps the velocity it has (the move set it).
        if (playerObjectObserver.animationControllerStates.IsBlocked)
        {
            return;
        }

        float yaw = character.transform.eulerAngles.y + rotation * turnSpeed * Time.deltaTime;
        character.transform.rotation = Quaternion.Euler(0, yaw, 0);

        float factor = character.CharState == CharacterState.States.Crouch ? crouchSpeed : 1f;
        Vector3 planar = (character.transform.forward * vertical + character.transform.right * horizontal) * moveSpeed * factor;
        rb.velocity = new Vector3(planar.x, rb.velocity.y, planar.z);

        playerObjectObserver.characterAnimator.SetFloat(forwardAnimParam, vertical);

        if (character.CharState == CharacterState.States.Idle ||
            character.CharState == CharacterState.States.Walk ||
            character.CharState == CharacterState.States.Run)
        {
            bool moving = Mathf.Abs(vertical) > 0.01f || Mathf.Abs(horizontal) > 0.01f;
            character.ChangeState(moving ? CharacterState.States.Run : CharacterState.States.Idle);
        }
    }
}
