/*
 * Drives a Rigidbody-and-Animator player character. Each physics step it sends the grounded flag,
 * vertical speed and the observer's Deep value to the Animator. While ground checking is switched
 * on, it also reads the bottom detector to set isGrounded. It then chooses root motion and gravity
 * from the current layer-0 animation state. Other code switches ground checking on and off,
 * changes the character state, applies local forces and resizes the capsule relative to the size
 * it had at Start.
 */
using UnityEngine;

/// <summary>
/// Main Class of Character of Player
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Animator))]
public class Character : MonoBehaviour
{
    [SerializeField]
    public bool isGrounded = false;
    /// <summary>
    /// Gates the whole ground-check and root-motion logic in FixedUpdate. While false, only the
    /// Animator parameters are updated.
    /// </summary>
    public bool isActiveCheckerGround = false;

    [SerializeField]
    public Transform head;

    [HideInInspector]
    public Vector3 groundNormal; // Normal angle of ground

    [Space(5)]
    [Tooltip("Max slope angle, in degrees, that player can walk")]
    [SerializeField]
    private float maxAngleSlope = 45;

    [Tooltip("Multiplier used to make jump more realistic")]
    [Range(1f, 4f)]
    [SerializeField]
    float m_GravityMultiplier = 2f;

    [Header("Parameters of Ground Check")]
    [Space(15)]
    [Tooltip("Layers to threat as a ground")]
    [SerializeField]
    LayerMask groundLayers;

    [Tooltip("Animator parameter to check if it's grounded or not")]
    [SerializeField]
    private string groundedAnimParam = "Grounded";

    [Tooltip("Animator parameter to send vertical speed of character")]
    [SerializeField]
    private string verticalSpeedAnimParam = "vSpeed";

    [Tooltip("Animator parameter to send vertical speed of character")]
    [SerializeField]
    string deepAnimParam = "Deep";

    public PlayerObjectObserver playerObjectObserver;

    [SerializeField]
    private CharacterState.States charState;

    [HideInInspector]
    public Rigidbody rb;

    [HideInInspector]
    public Animator anim;

    [HideInInspector]
    public CapsuleCollider capsuleCollider;
    /// <summary>
    /// Original capsule size, captured in Start so that ScaleCapsule always scales from these
    /// values and repeated calls don't compound.
    /// </summary>
    private float _capsuleOriginHeight;
    private Vector3 _capsuleOriginCenter;

    public LayerMask GroundLayer
    {
        get { return groundLayers; }
        set { groundLayers = value; }
    }

    public CharacterState.States CharState
    {
        get { return charState; }
    }

    public float MaxAngleSlope
    {
        get { return maxAngleSlope; }
    }

    public float groundCheckDistance { get; set; }

    public bool DebugState;

    [HideInInspector] public bool allowRootMotionInYAxis;
    [HideInInspector] public bool allowRotationRootMotion;
    [HideInInspector] public bool IsCoroutinePlaying;

    /// <summary>
    /// Configured extents. currentGroundHalfExtents is the working copy that ExtraGravityOnAir
    /// swaps to zero while rising.
    /// </summary>
    [SerializeField] private Vector3 groundHalfExtents;
    private Vector3 currentGroundHalfExtents;

    /// <summary>
    /// Snapshot of layer 0 taken in FixedUpdate. The isAnimation* checks read this snapshot, not a
    /// fresh query, so they reflect the last active physics step.
    /// </summary>
    private AnimatorStateInfo state;

    void Start()
    {
        rb = GetComponent<Rigidbody>(); // get control of the character's rigidbody.
        anim = GetComponent<Animator>(); // get control of the character's animator.
        capsuleCollider = GetComponent<CapsuleCollider>();
        _capsuleOriginCenter = capsuleCollider.center;
        _capsuleOriginHeight = capsuleCollider.height;
        anim.stabilizeFeet = true;
        allowRootMotionInYAxis = false;
        allowRotationRootMotion = false;
        IsCoroutinePlaying = false;
        // Physics may not rotate the body. Facing changes come only from root motion or code that
        // sets the rotation.
        rb.constraints = RigidbodyConstraints.FreezeRotationX |
                         RigidbodyConstraints.FreezeRotationY |
                         RigidbodyConstraints.FreezeRotationZ;
        currentGroundHalfExtents = groundHalfExtents;
    }

    public void ActiveCheckGround ()
    {
        isActiveCheckerGround = true;
    }

    /// <summary>
    /// CheckGround stops updating isGrounded once the checker is off, so the caller supplies the
    /// value to keep.
    /// </summary>
    public void DeactiveCheckGround (bool isGrounded)
    {
        isActiveCheckerGround = false;
        this.isGrounded = isGrounded;
    }

    void FixedUpdate()
    {
        if (DebugState)
        {
            Debug.Log(CharState.ToString());
        }
        anim.SetBool(groundedAnimParam, isGrounded);
        anim.SetFloat(verticalSpeedAnimParam, rb.velocity.y);
        // This runs every step, even when ground checking is off, so playerObjectObserver and its
        // objectDetector must be assigned.
        anim.SetFloat(deepAnimParam, playerObjectObserver.objectDetector.Deep);
        if (!isActiveCheckerGround)
        {
            return;
        }
        CheckGround(); // determina se está grounded ou não
        state = anim.GetCurrentAnimatorStateInfo(0);
        // In the grounded animation, root motion follows the physical result: animation drives
        // movement only while the bottom detector reports contact.
        if (isAnimationGrounded())
        {
            if (!isGrounded)
            {
                anim.applyRootMotion = false;
            }
            else
            {
                anim.applyRootMotion = true;
            }
            rb.useGravity = true;
        }
        else if (!isAnimationClimbUp())
        {
            // Leaving a climb state without the Climb Up clip hands movement back to physics with
            // gravity on.
            if (CharState == CharacterState.States.Climb)
            {
                anim.applyRootMotion = false;
                rb.useGravity = true;
            }
            if (isAnimationAir())
            {
                anim.applyRootMotion = true;
                rb.useGravity = true;
            }
        }
        else
        {
            // During Climb Up the clip moves the body. Gravity is left as it was.
            anim.applyRootMotion = true;
        }
    }

    public bool isAnimationAir()
    {
        return state.IsName("Base Layer.Air.Falling") &&
               !anim.IsInTransition(0);
    }

    public bool isAnimationJump()
    {
        return state.IsName("Base Layer.Air.Jump") &&
               !anim.IsInTransition(0);
    }

    public bool isAnimationGrounded()
    {
        return state.IsName("Base Layer.Grounded") &&
               !anim.IsInTransition(0);
    }

    public bool isAnimationClimbUp()
    {
        return state.IsName("Base Layer.AutoClimbHigh.Climb Up") && !anim.IsInTransition(0);
    }

    public bool isAnimationClimbingLadder()
    {
        return state.IsName("Base Layer.Climbing Ladder") && !anim.IsInTransition(0);
    }

    /// <summary>
    /// Velocity is cleared first, so the force in local space starts from rest instead of adding to
    /// the current motion.
    /// </summary>
    public void AddRelativeForce(Vector3 vec)
    {
        rb.velocity = Vector3.zero;
        rb.AddRelativeForce(vec);
    }

    public void ChangeRootMotion(bool currentRootMotion)
    {
        anim.applyRootMotion = currentRootMotion;
    }

    public void ChangeState (CharacterState.States newState)
    {
        charState = newState;
    }

    void CheckGround()
    {
        if (!isActiveCheckerGround)
        {
            return;
        }
        // Grounded depends only on the bottom detector. No slope or layer test is made here.
        if (playerObjectObserver.bottomDetector.IsCheck)
        { 
            isGrounded = true;
            return;
        }

        isGrounded = false;
    }

    void ExtraGravityOnAir()
    {
        // Adds the difference needed for a total of multiplier times gravity. For example, with
        // multiplier 2 and gravity -9.81, extra = -19.62 - (-9.81) = -9.81, so the net pull is
        // -19.62. Multiplying by mass makes the acceleration independent of mass.
        Vector3 extraGravityForce = (Physics.gravity * m_GravityMultiplier) - Physics.gravity;
        rb.AddForce(extraGravityForce * rb.mass);
        // While rising faster than 2 units/s the ground extents collapse to zero. At 2 or slower,
        // or when falling, the configured extents return.
        currentGroundHalfExtents = (rb.velocity.y < 2 ? groundHalfExtents : Vector3.zero);
    }

    void HandleGrounded()
    {
        if (!rb.useGravity)
        {
            return;
        }

        // Clamp Speed if it is greater than a certain value
        Vector3 clampSpeed = rb.velocity;
        // Upward velocity is removed and falling is capped. For example, y = 3 becomes 0 and y =
        // -60 becomes -50.
        clampSpeed.y = Mathf.Clamp(clampSpeed.y, -50, 0);
        rb.velocity = clampSpeed;
    }

    bool DontUseRootMotion()
    {
        // Climb, Blocked and OnLadder always return false, before the grounded test is reached.
        if (CharState == CharacterState.States.Climb ||
            CharState == CharacterState.States.Blocked ||
            CharState == CharacterState.States.OnLadder)
        {
            return false;
        }
        // Otherwise this returns true when airborne, rolling or jumping.
        return !isGrounded || CharState == CharacterState.States.Roll
                || charState == CharacterState.States.Jump ;
    }

    public void ScaleCapsule(float scale)
    {
        // Scales from the original size. For example, height 2 with scale 0.5 gives 1. This needs
        // Start to have run first.
        capsuleCollider.center = _capsuleOriginCenter * scale;
        capsuleCollider.height = _capsuleOriginHeight * scale;
    }

    public void ScaleCapsule(float scale, Vector3 offsetCenter)
    {
        // Same as above, then shifts the center by offsetCenter after scaling.
        capsuleCollider.center = _capsuleOriginCenter * scale + offsetCenter;
        capsuleCollider.height = _capsuleOriginHeight * scale;
    }
}
