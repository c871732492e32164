/*
 * Attached to Animator states, sets the Action bool and raises static events chosen by inspector
 * flags when a state or sub-state machine is entered or a state is exited. The events are static
 * and shared by every instance and every animator, so handlers tell characters apart by the
 * Animator argument. Each event starts with an empty handler, so raising it with no subscribers
 * does not throw.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class StateEvent : StateMachineBehaviour
{
    /// <summary>
    /// Written to Action on both enter and exit, with the same value either way.
    /// </summary>
    [Header("Set \"Action\"")]
    public bool Value;
    [Header("on State")]
    public bool Enter;
    public bool Exit;
    [Space]
    [Header("Need to Start Obstacle Checking?")]
    public bool obstacleChecking;
    [Header("Need to Start Climb?")]
    public bool startClimb;
    [Header("Need to Reset Climb?")]
    public bool resetClimb;
    [Header("Need to Start Cling?")]
    public bool startCling;
    [Header("Need to Exit Cling?")]
    public bool exitCling;
    [Header("Need to Exit Jump?")]
    public bool exitJump;
    [Header("Need to Reset Cling?")]
    public bool resetCling;
    [Header("Start JumpUp?")]
    public bool jumpUp;
    [Header("Start JumpUp Running?")]
    public bool jumpUpRunning;
    [Header("Need to fall event?")]
    public bool fall;
    [Header("Need to Action ")]
    public bool startAction;

    public static event ObstCheckingEvent ObstacleChecking = (a, b) => { };
    public static event ClimbEvent ClimbChanged = (a, b) => { };
    public static event ClingEvent ClingChanged = (a, b) => { };
    public static event ClingEvent ClingChanged2 = (a, b) => { };
    public static event JumpUpEvent StartJumpUp = (a, b, c) => { };
    public static event JumpUpEndEvent EndJumpUp = (a) => { };
    public static event FallEvent FallChanged = (a, b) => { };
    public static event ActionEvent ActionStart = (a) => { };
    public delegate void ActionEvent(Animator animator);
    public delegate void ClimbEvent(Animator animator, bool climb);
    public delegate void ClingEvent(Animator animator, bool cling);
    public delegate void FallEvent(Animator animator, bool fall);
    public delegate void JumpUpEndEvent(Animator animator);
    public delegate void JumpUpEvent(Animator animator, float obstHeight, bool running);
    public delegate void ObstCheckingEvent(Animator animator, bool isChecking);

    private void InitIdentification()
    {

    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Action is set before any event fires, so handlers already see the new value.
        SetActionOnEnter(animator);
        StartActionOnEnter(animator);
        StartObstacleChecking(animator);
        ResetClimbOnEnterState(animator);
        StartJumpUpOnEnter(animator);
        // Reset runs before start, so when both cling flags are set, handlers get false and then
        // true.
        ResetClingOnEnter(animator);
        // The fall flag sends true here and false on exit, bracketing the state.
        Fall(animator, true);
        StartClingOnEnter(animator);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        SetActionOnExit(animator);
        Fall(animator, false);
        CloseClingOnExit(animator);
        EndJumpOnExit(animator);

    }

    /// <summary>
    /// Runs when a sub-state machine is entered; startClimb fires only here, not on ordinary state
    /// entry.
    /// </summary>
    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        SetActionOnEnter(animator);
        StartClimbOnEnterStateMachine(animator);
        StartClingOnEnter(animator);
    }

    private void SetActionOnEnter(Animator animator)
    {
        if (Enter)
        {
            animator.SetBool("Action", Value);
        }
    }

    private void SetActionOnExit(Animator animator)
    {
        if (Exit)
        {
            animator.SetBool("Action", Value);
        }

    }

    private void StartObstacleChecking(Animator animator)
    {
        if (obstacleChecking)
        {
            // Only the start is signalled here; no flag sends false.
            ObstacleChecking(animator, true);
        }
    }


    private void StartClimbOnEnterStateMachine(Animator animator)
    {
        if (startClimb)
        {
            ClimbChanged(animator, true);
        }
    }

    private void ResetClimbOnEnterState(Animator animator)
    {
        // Climb is reset only while the Animator still reports Climb as true.
        if (resetClimb && animator.GetBool("Climb"))
        {
            ClimbChanged(animator, false);
        }
    }


    private void StartJumpUpOnEnter(Animator animator)
    {
        // If both flags are set, StartJumpUp is raised twice, first with running false and then
        // with true.
        if (jumpUp)
        {
            // ObstacleHeight is read from the Animator at the moment of entry.
            StartJumpUp(animator, animator.GetFloat("ObstacleHeight"), false);
        }
        if (jumpUpRunning)
        {
            StartJumpUp(animator, animator.GetFloat("ObstacleHeight"), true);
        }
    }

    private void EndJumpOnExit(Animator animator)
    {
        if (exitJump)
        {
            EndJumpUp(animator);
        }
    }

    private void StartClingOnEnter(Animator animator)
    {
        if (startCling)
        {
            ClingChanged(animator, true);
        }
    }

    private void CloseClingOnExit(Animator animator)
    {
        if (exitCling)
        {
            ClingChanged(animator, false);
        }
    }

    private void ResetClingOnEnter(Animator animator)
    {
        if (resetCling)
        {
            ClingChanged(animator, false);
        }
    }

    private void Fall(Animator animator, bool _fall)
    {
        if (fall)
        {
            FallChanged(animator, _fall);
        }
    }

    private void StartActionOnEnter(Animator animator)
    {
        if (startAction)
        {
            ActionStart(animator);
        }
    }
}
