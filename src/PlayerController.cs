/*
 * Turns input into movement and actions for one character, but only while active, which is false
 * until ModelManager ends the start sequence and again after a start, win or lose. The
 * Player-tagged character reads axes and buttons through InputManager; other characters take
 * speed, jump and crouch from their AI controller. A jump or crouch press re-measures the wall and
 * object detectors and stops early for ladders, grids, climbing or a blocked state. Otherwise it
 * takes every High or Low BaseAnimation whose HasRunAnimation holds and picks one at random among
 * those with the highest Priority. It then reports the change through onChangeAnimation and runs
 * that animation.
 */
using System.Collections.Generic;
using Luminosity.IO;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public AnimationControllerStates animationControllerStates;
    public PlayerObjectObserver playerObjectObserver;
    public MoveAbility moveAbility;
    public ClimbingAbility climbAbility;
    public ClimbingSide climbingSide;
    public LadderAbility ladderAbility;
    public GridAbility gridAbility;
    public RoundGridAbility roundGridAbility;
    public CrouchController crouchController;
    Vector3 CamForward;
    /// <summary>
    /// Candidates for the crouch press (Low) and the jump press (High). Order in the array does not
    /// decide the winner; Priority and a random draw do.
    /// </summary>
    public BaseAnimation[] LowAnimationControllers;
    public BaseAnimation[] HighAnimationControllers;
    private bool active = false;
    /// <summary>
    /// Last values passed to MoveChar. vertical keeps its previous value for an Enemy without an AI
    /// controller.
    /// </summary>
    private float vertical;
    private float horizontal;
    private float rotation;
    /// <summary>
    /// Added to positive forward input. It is 1 until Start reads the selected character's speed
    /// characteristic.
    /// </summary>
    private float speedBonus = 1;

    private const float speed = 5;
    /// <summary>
    /// Scales the Horizontal axis into turning when there is no look input.
    /// </summary>
    private const float rotationSpeed = 3;

    /// <summary>
    /// The last two names passed to OnChangeAnimation, reported to listeners as a pair.
    /// </summary>
    private string prevAnimation = string.Empty;
    private string currentAnimation = string.Empty;

    /// <summary>
    /// Listeners receive the character's tag with the previous and new animation names. The first
    /// change reports an empty previous name.
    /// </summary>
    public delegate void ChangeAnimationEventHandler(string player, string prevAnimation, string currentAnimation);
    public static event ChangeAnimationEventHandler onChangeAnimation;

    private void OnEnable()
    {
        ModelManager.WinEvent += Win;
        ModelManager.LoseEvent += Lose;
        ModelManager.StartGameEvent += StartGame;
        ModelManager.EndStartGameEvent += EndStartGame;
    }

    private void OnDisable()
    {
        ModelManager.WinEvent -= Win;
        ModelManager.LoseEvent -= Lose;
        ModelManager.StartGameEvent -= StartGame;
        ModelManager.EndStartGameEvent -= EndStartGame;
    }

    private void Win(int star)
    {
        active = false;
    }

    private void Lose()
    {
        active = false;
    }

    private void StartGame()
    {
        active = false;
    }

    private void EndStartGame()
    {
        active = true;
    }

    /// <summary>
    /// Reads from GameInfoParser.instance, which must already exist when this Start runs.
    /// </summary>
    private void Start()
    {
        speedBonus = GameInfoParser.instance.GetCharacteristicInfoData(
            (Characters)GameStats.GetCharacter(), CharacterData.Speed);
    }

    private void Update()
    {
        HandleInput();
    }
    /// <summary>
    /// Movement is read whenever active, but jump and crouch only while the character is grounded
    /// or on a ladder, as the Character's animation checks report.
    /// </summary>
    private void HandleInput()
    {
        if (active) {
            MovementInput ();
            if (playerObjectObserver.character.isAnimationGrounded() || playerObjectObserver.character.isAnimationClimbingLadder())
            {
                Jump ();
                Crouch ();
            }
        }
    }

    /// <summary>
    /// The Player uses the held Jump button, so TopAction runs on every frame it is held. The AI
    /// uses GetJump, and a non-Player without an AI passes false.
    /// </summary>
    private void Jump()
    {
        if (playerObjectObserver.character.gameObject.tag == "Player")
        {
            TopAction(InputManager.GetButton("Jump", PlayerID.One));
        }
        else if(playerObjectObserver.aiController != null)
        {
            TopAction(playerObjectObserver.aiController.GetJump());
        }
        else
        {
            TopAction(false);
        }
    }

    /// <summary>
    /// The Player passes both the press and the hold. The AI passes only a trigger, so its crouch
    /// never reaches the hold branch and is deactivated on every frame it isn't triggering.
    /// </summary>
    private void Crouch()
    {
        if (playerObjectObserver.character.gameObject.tag == "Player")
        {
            BottomAction(InputManager.GetButtonDown("Crouch", PlayerID.One), InputManager.GetButton("Crouch", PlayerID.One));
        }
        else if (playerObjectObserver.aiController != null)
        {
            BottomAction(playerObjectObserver.aiController.GetCrouch(), false);
        }
        else
        {
            BottomAction(false, false);
        }
    }

    private void TopAction(bool trigger)
    {
        if (trigger)
        {
            // Re-measured here, so the checks and the animation choice below see this frame rather
            // than the last physics step.
            playerObjectObserver.wallDetector.Check();
            playerObjectObserver.objectDetector.Check();
            // While a ladder, grid or round grid detector reports isCheck, the press does nothing
            // here.
            if (playerObjectObserver.ladderDetector != null && playerObjectObserver.ladderDetector.isCheck)
            {
                return;
            }
            if (playerObjectObserver.gridDetector != null && playerObjectObserver.gridDetector.isCheck)
            {
                return;
            }
            if (playerObjectObserver.roundGridDetector != null && playerObjectObserver.roundGridDetector.isCheck)
            {
                return;
            }
            // While climbing, the press goes to climbingSide if it is set and is swallowed if only
            // climbAbility is set. With neither, it falls through to the normal checks.
            if (playerObjectObserver.character.CharState == CharacterState.States.Climb)
            {
                if (climbingSide != null)
                {
                    climbingSide.OnJumpSidePressed();
                    return;
                }
                else if (climbAbility != null)
                {
                    return;
                }
            }
            // Set by AnimationControllerStates when the character is airborne or an animation is
            // playing.
            if (playerObjectObserver.animationControllerStates.IsBlocked)
            {
                return;
            }

            int index = GetAnimationIndexTarget(HighAnimationControllers);
            
            if (index != -1)
            {
                string anim = HighAnimationControllers[index].name;

                OnChangeAnimation(anim);
                HighAnimationControllers[index].RunAnimation();
            }
        }
    }
    /// <summary>
    /// trigger starts a Low animation or drops off a climb. activity, a hold without a fresh press,
    /// keeps crouchController active, and with neither it is deactivated. A Player's GetButtonDown
    /// is true only on the frame of the press, so a held crouch goes trigger first and then
    /// activity.
    /// </summary>
    private void BottomAction(bool trigger, bool activity)
    {
        if (trigger)
        {
            playerObjectObserver.wallDetector.Check();
            playerObjectObserver.objectDetector.Check();
            // Dropping off a climb takes precedence over the blocked check.
            if (climbAbility != null && playerObjectObserver.character.CharState == CharacterState.States.Climb)
            {
                climbAbility.Drop();
                return;
            }
            if (playerObjectObserver.animationControllerStates.IsBlocked)
            {
                return;
            }

            int index = GetAnimationIndexTarget(LowAnimationControllers);
            
            if (index != -1)
            {
                string anim = LowAnimationControllers[index].name;

                OnChangeAnimation(anim);
                LowAnimationControllers[index].RunAnimation();
            }
        }
        else if (activity)
        {
            playerObjectObserver.wallDetector.Check();
            playerObjectObserver.objectDetector.Check();
            crouchController.Active();
        } 
        else
        {
            crouchController.Deactive();
        }
    }

    /// <summary>
    /// Returns -1 when no animation reports HasRunAnimation, and otherwise an index into the given
    /// array.
    /// </summary>
    private int GetAnimationIndexTarget(BaseAnimation[] animationControllers)
    {
        List<int> poolAnimationTargetIndexs = new List<int>();
        for (int i = 0; i < animationControllers.Length; i++)
        {
            bool isTargetAnimation = animationControllers[i].HasRunAnimation();
            if (isTargetAnimation)
            {
                poolAnimationTargetIndexs.Add(i);
            }
        }

        // The pool is reset whenever a higher priority appears; for example, candidate priorities
        // 1, 3 and 3 leave the two 3s.
        List<int> poolPriorityAnimationTargetIndexs = new List<int>();
        int priority = int.MinValue;
        for (int i = 0; i < poolAnimationTargetIndexs.Count; i++)
        {
            int index = poolAnimationTargetIndexs[i];
            if (animationControllers[index].Priority > priority)
            {
                poolPriorityAnimationTargetIndexs.Clear();
                priority = animationControllers[index].Priority;
                poolPriorityAnimationTargetIndexs.Add(index);
            }
            else if (animationControllers[index].Priority == priority)
            {
                poolPriorityAnimationTargetIndexs.Add(index);
            }
        }

        if (poolPriorityAnimationTargetIndexs.Count > 0)
        {
            // The integer Random.Range excludes its upper bound, so each tied index is equally
            // likely.
            int random = UnityEngine.Random.Range(0, poolPriorityAnimationTargetIndexs.Count);
            return poolPriorityAnimationTargetIndexs[random];
        }
        else
        {
            return -1;
        }
    }

    private void MovementInput()
    {
        if (moveAbility == null)
        {
            return;
        }
            
    // Any character not tagged Enemy reads the player's axes. An Enemy takes forward speed from
    // its AI and never strafes or turns.
    if (playerObjectObserver.character.gameObject.tag != "Enemy"){
        if (playerObjectObserver.character.CharState == CharacterState.States.OnLadder)
        {
            vertical = 0;
            horizontal = 0;
            rotation = 0;
        }
        // With look input, or on a ladder, Horizontal strafes and LookHorizontal turns. Without
        // look input, Horizontal turns instead, scaled by rotationSpeed, and there is no strafing.
        if (Mathf.Abs(InputManager.GetAxis("LookHorizontal", PlayerID.One)) > 0.01f || 
            playerObjectObserver.character.CharState == CharacterState.States.OnLadder)
        {
            if (playerObjectObserver.character.CharState == CharacterState.States.OnLadder)
            {
                // On a ladder, Vertical is passed raw, with no speed bonus.
                vertical = InputManager.GetAxis("Vertical", PlayerID.One);
            }
            else
            {
                // Positive input gets the speed bonus, e.g. 1 plus speedBonus 0.5 gives 1.5; backward
                // input is left unchanged.
                vertical = InputManager.GetAxis("Vertical", PlayerID.One) > 0 
                    ? InputManager.GetAxis("Vertical", PlayerID.One) + speedBonus : InputManager.GetAxis("Vertical", PlayerID.One);
            }
            horizontal = InputManager.GetAxis("Horizontal", PlayerID.One);
            rotation = InputManager.GetAxis("LookHorizontal", PlayerID.One);
        }
        else
        {
            horizontal = 0;
            rotation = InputManager.GetAxis("Horizontal", PlayerID.One) * rotationSpeed;
            float vert = InputManager.GetAxis("Vertical", PlayerID.One) > 0 
                ? InputManager.GetAxis("Vertical", PlayerID.One) + speedBonus : InputManager.GetAxis("Vertical", PlayerID.One);
            if (vert > vertical && InputManager.GetAxis("Vertical", PlayerID.One) > 0 
                || vertical < 0 && vert < 0)
            {
                vertical = vert;
            }
            else
            {
                vertical = vert;
            }
        }
    }
    else
    {
            if(playerObjectObserver.aiController != null)
        {
            vertical = playerObjectObserver.aiController.GetSpeed();
        }
        horizontal = 0;
        rotation = 0;
    }

        // Climbing up a ladder stops while topDetector.IsCheck holds; climbing down is still
        // allowed.
        if (playerObjectObserver.character.CharState == CharacterState.States.OnLadder && playerObjectObserver.topDetector.IsCheck && vertical > 0)
        {
            vertical = 0;
        }

        if (active) {
            moveAbility.MoveChar (horizontal, vertical, rotation);
        } else {
            moveAbility.MoveChar (0, 0, 0);
        }
    }

    private void OnChangeAnimation(string currentAnimation)
    {
        // The previous name is taken before it is overwritten, so listeners get the two names in
        // order.
        prevAnimation = this.currentAnimation;
        this.currentAnimation = currentAnimation;

        if(onChangeAnimation != null)
        {
            onChangeAnimation.Invoke(playerObjectObserver.character.gameObject.tag, prevAnimation, this.currentAnimation);
        }
    }
}
