// Hears StateEvent.ClimbChanged (raised by the animator's climb states) to hang the character on a high
// ledge and let go of it; while the animator plays "Climb Up" it lifts the body onto the ledge; Drop() lets
// go (PlayerController calls it when crouch is pressed while climbing).
using UnityEngine;

public class ClimbingAbility : MonoBehaviour
{
    public PlayerObjectObserver playerObjectObserver;
    [Tooltip("Animator bool that holds the climbing state (StateEvent reads it)")]
    public string climbAnimParam = "Climb";
    [Tooltip("Animator trigger sent when letting go")]
    public string dropAnimParam = "Drop";
    [Tooltip("How far onto the ledge the body is put when climbing up")]
    public float ledgeDepth = 0.5f;

    private Vector3 ledge;
    private bool climbedUp;

    private void OnEnable()
    {
        StateEvent.ClimbChanged += ClimbChanged;
    }

    private void OnDisable()
    {
        StateEvent.ClimbChanged -= ClimbChanged;
    }

    private void ClimbChanged(Animator animator, bool climb)
    {
        if (animator != playerObjectObserver.characterAnimator)
        {
            return;
        }
        Character character = playerObjectObserver.character;
        if (climb)
        {
            // The wall detector measures the height of the face ahead; the ledge is its top.
            playerObjectObserver.wallDetector.Check();
            ledge = character.transform.position + Vector3.up * Mathf.Max(playerObjectObserver.wallDetector.TopHeight, 0) +
                    character.transform.forward * ledgeDepth;
            // Its rays climb in steps, so the face's top is up to a step above the last ray that hit:
            // the ledge is where a ray down onto the top lands.
            RaycastHit top;
            if (Physics.Raycast(ledge + Vector3.up * 0.5f, Vector3.down, out top, 1f, playerObjectObserver.wallDetector.targetLayers))
            {
                ledge.y = top.point.y;
            }
            climbedUp = false;
            character.ChangeState(CharacterState.States.Climb);
            character.rb.useGravity = false;
            character.rb.velocity = Vector3.zero;
            animator.SetBool(climbAnimParam, true);
        }
        else
        {
            Release();
        }
    }

    private void FixedUpdate()
    {
        Character character = playerObjectObserver.character;
        if (character.CharState != CharacterState.States.Climb || climbedUp)
        {
            return;
        }
        if (character.isAnimationClimbUp())
        {
            climbedUp = true;
            character.transform.position = ledge;
        }
        // Hanging: Character turns gravity back on while the state is Climb, so the body is held here.
        character.rb.velocity = Vector3.zero;
    }

    public void Drop()
    {
        if (playerObjectObserver.character.CharState != CharacterState.States.Climb)
        {
            return;
        }
        playerObjectObserver.characterAnimator.SetTrigger(dropAnimParam);
        Release();
    }

    private void Release()
    {
        Character character = playerObjectObserver.character;
        playerObjectObserver.characterAnimator.SetBool(climbAnimParam, false);
        character.rb.useGravity = true;
        if (character.CharState == CharacterState.States.Climb)
        {
            character.ChangeState(CharacterState.States.Idle);
        }
    }
}
