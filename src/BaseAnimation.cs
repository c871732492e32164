// One parkour move of a character. PlayerController asks each move HasRunAnimation() (does the obstacle
// ahead, as the detectors last read it, fit this move?), takes the fitting ones of the highest Priority and
// calls RunAnimation(): the move's clip is put in the animator through the override controller, its trigger
// is set, the body is given the move's velocity and the move is reported (onAnimationPlayingState,
// ActionEvents.PlayerAction) until the animator has entered and left the move's state.
using UnityEngine;

public class BaseAnimation : MonoBehaviour
{
    public delegate void AnimationPlayingStateEventHandler(string player, bool isPlaying);
    /// <summary>
    /// Raised with the character's tag: true when a move starts, false when it ends.
    /// </summary>
    public static event AnimationPlayingStateEventHandler onAnimationPlayingState;

    public PlayerObjectObserver playerObjectObserver;
    [Tooltip("Clips of the move and the animator layer, state, clip slot and trigger that play them")]
    public BaseAnimations baseAnimations;
    [SerializeField] private int priority;

    [Header("Reported action")]
    public bool hasAction;
    public ActionEvents.Actions action;

    [Header("Conditions (ObjectDetector readings)")]
    [Tooltip("An obstacle must be ahead and fit the ranges below")]
    public bool needObstacle;
    public Vector2 height = new Vector2(0, 100);
    public Vector2 distance = new Vector2(0, 100);
    public Vector2 thickness = new Vector2(0, 100);
    [Tooltip("The wall detector must see a wall (a face of 2.5 m or more)")]
    public bool needWall;
    [Tooltip("Lowest horizontal speed of the character")]
    public float minSpeed;

    [Header("Body")]
    [Tooltip("Velocity given at the start, relative to the character, added to its horizontal velocity")]
    public Vector3 velocity = new Vector3(0, 6f, 0);
    [Tooltip("Instead of velocity.y, the upward speed that clears the obstacle ahead")]
    public bool liftOverObstacle;
    [Tooltip("Capsule scale while the move plays (1 keeps it)")]
    public float capsuleScale = 1f;

    private int indexCurrentSelectAnimation;
    private bool isPlaying;
    private bool isActiveCheckerAnimationState;
    /// <summary>
    /// Forward speed a lift over an obstacle keeps while the move plays (a body stopped against the
    /// obstacle's face would otherwise only go up and down again).
    /// </summary>
    private float keepForward;

    public int Priority
    {
        get { return priority; }
    }

    /// <summary>
    /// Index of the clip chosen by the last HasRunAnimation.
    /// </summary>
    public int IndexCurrentSelectAnimation
    {
        get { return indexCurrentSelectAnimation; }
    }

    public bool HasRunAnimation()
    {
        ObjectDetector objectDetector = playerObjectObserver.objectDetector;
        if (needObstacle)
        {
            if (!objectDetector.IsCheck())
            {
                return false;
            }
            if (!InRange(objectDetector.TopHeight, height) ||
                !InRange(objectDetector.Distance, distance) ||
                !InRange(objectDetector.Thickness, thickness))
            {
                return false;
            }
        }
        if (needWall && !playerObjectObserver.wallDetector.isCheck)
        {
            return false;
        }
        Vector3 v = playerObjectObserver.character.rb.velocity;
        if (new Vector3(v.x, 0, v.z).magnitude < minSpeed)
        {
            return false;
        }
        indexCurrentSelectAnimation = Random.Range(0, baseAnimations.animationClips.Length);
        return true;
    }

    private static bool InRange(float value, Vector2 range)
    {
        return value >= range.x && value <= range.y;
    }

    public void RunAnimation()
    {
        Character character = playerObjectObserver.character;
        Animator animator = playerObjectObserver.characterAnimator;
        ObjectDetector objectDetector = playerObjectObserver.objectDetector;

        if (baseAnimations.animationClips.Length > 0)
        {
            playerObjectObserver.animationOverridesController.ApplyOverrides(baseAnimations.animationName,
                baseAnimations.animationClips[Mathf.Clamp(indexCurrentSelectAnimation, 0, baseAnimations.animationClips.Length - 1)]);
        }
        animator.SetFloat("ObstacleHeight", objectDetector.TopHeight);
        animator.SetTrigger(baseAnimations.animationParameter);

        float up = velocity.y;
        float forward = velocity.z;
        if (liftOverObstacle && objectDetector.TopHeight > 0)
        {
            float g = -Physics.gravity.y;
            up = Mathf.Sqrt(2f * g * (objectDetector.TopHeight + 0.3f));
            // Long enough to pass the obstacle within the time the body is in the air.
            float airTime = 2f * up / g;
            forward = Mathf.Max(forward, (objectDetector.Distance + objectDetector.Thickness + 0.5f) / airTime);
        }
        Vector3 current = character.rb.velocity;
        Vector3 planar = new Vector3(current.x, 0, current.z);
        if (forward > 0 && Vector3.Dot(planar, character.transform.forward) < forward)
        {
            planar = character.transform.forward * forward;
        }
        character.rb.velocity = planar + character.transform.right * velocity.x + Vector3.up * up;
        keepForward = liftOverObstacle ? forward : 0f;
        if (!Mathf.Approximately(capsuleScale, 1f))
        {
            character.ScaleCapsule(capsuleScale);
        }

        isPlaying = true;
        isActiveCheckerAnimationState = false;
        if (onAnimationPlayingState != null)
        {
            onAnimationPlayingState(character.gameObject.tag, true);
        }
        if (hasAction)
        {
            ActionEvents.CallPlayerAction(animator, action);
        }
    }

    private void Update()
    {
        if (!isPlaying)
        {
            return;
        }
        Rigidbody rb = playerObjectObserver.character.rb;
        Vector3 ahead = playerObjectObserver.character.transform.forward;
        if (keepForward > 0 && Vector3.Dot(new Vector3(rb.velocity.x, 0, rb.velocity.z), ahead) < keepForward)
        {
            rb.velocity = ahead * keepForward + Vector3.up * rb.velocity.y;
        }
        // Like StateController: the move ends once its state was fully entered and then left.
        Animator animator = playerObjectObserver.characterAnimator;
        bool isStateTarget = animator.GetCurrentAnimatorStateInfo(0).IsName(baseAnimations.animatorLayerName + "." + baseAnimations.animatorStateName) &&
                             !animator.IsInTransition(0);
        if (isStateTarget && !isActiveCheckerAnimationState)
        {
            isActiveCheckerAnimationState = true;
        }
        else if (!isStateTarget && isActiveCheckerAnimationState)
        {
            isActiveCheckerAnimationState = false;
            isPlaying = false;
            keepForward = 0f;
            if (!Mathf.Approximately(capsuleScale, 1f))
            {
                playerObjectObserver.character.ScaleCapsule(1f);
            }
            if (onAnimationPlayingState != null)
            {
                onAnimationPlayingState(playerObjectObserver.character.gameObject.tag, false);
            }
        }
    }
}
