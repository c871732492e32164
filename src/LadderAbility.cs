// Puts the character on a ladder when its ladder detector sees one while it runs forward into it, and takes
// it off when the detector loses the ladder (top or bottom reached). On the ladder MoveAbility moves the
// body up and down with the forward input.
using UnityEngine;

public class LadderAbility : MonoBehaviour
{
    public PlayerObjectObserver playerObjectObserver;
    [Tooltip("Animator bool that holds the ladder climbing state")]
    public string ladderAnimParam = "Ladder";
    [Tooltip("Velocity given when leaving at the top, relative to the character")]
    public Vector3 exitVelocity = new Vector3(0, 3f, 2f);

    private bool onThis;

    protected virtual LadderDetector Detector
    {
        get { return playerObjectObserver.ladderDetector; }
    }

    private void Update()
    {
        Character character = playerObjectObserver.character;
        LadderDetector detector = Detector;
        if (detector == null || character.rb == null)
        {
            return;
        }
        if (!onThis)
        {
            if (detector.isCheck &&
                (character.CharState == CharacterState.States.Idle || character.CharState == CharacterState.States.Run) &&
                Vector3.Dot(character.rb.velocity, character.transform.forward) > 0.1f)
            {
                onThis = true;
                character.ChangeState(CharacterState.States.OnLadder);
                character.rb.useGravity = false;
                character.rb.velocity = Vector3.zero;
                playerObjectObserver.characterAnimator.SetBool(ladderAnimParam, true);
            }
        }
        else
        {
            // Gravity is kept off here every frame, since Character turns it back on in its grounded
            // animation branch.
            character.rb.useGravity = false;
            if (!detector.isCheck || character.CharState != CharacterState.States.OnLadder)
            {
                bool up = character.rb.velocity.y > 0;
                onThis = false;
                character.rb.useGravity = true;
                playerObjectObserver.characterAnimator.SetBool(ladderAnimParam, false);
                if (character.CharState == CharacterState.States.OnLadder)
                {
                    character.ChangeState(CharacterState.States.Idle);
                }
                if (up)
                {
                    character.rb.velocity = character.transform.forward * exitVelocity.z + Vector3.up * exitVelocity.y +
                                            character.transform.right * exitVelocity.x;
                }
            }
        }
    }
}
