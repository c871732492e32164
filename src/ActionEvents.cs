// The parkour moves a character performs, raised to whoever listens (the Steam achievement counters).
using System;
using UnityEngine;

public static class ActionEvents
{
	/// <summary>The moves the listeners tell apart.</summary>
	public enum Actions
	{
		JumpDown,
		JumpOnTheSpot,
		Dive,
		JumpTrick0,
		JumpTrick1,
		Slide
	}

	/// <summary>Raised with the animator of the character that performed the move.</summary>
	public static event Action<Animator, Actions> PlayerAction;

	/// <summary>Raises PlayerAction (an event can only be raised from inside its class).</summary>
	public static void CallPlayerAction(Animator animator, Actions action)
	{
		if (PlayerAction != null)
			PlayerAction(animator, action);
	}
}
