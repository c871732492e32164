// Stand-in for Luminosity.IO's InputManager (the input asset the game uses): only the members src/ calls.
// There is no device: the axes and buttons are those the host sets through InputHostHook.
using System.Collections.Generic;
using UnityEngine;

namespace Luminosity.IO
{
	public enum PlayerID
	{
		One,
		Two,
		Three,
		Four
	}

	public static class InputManager
	{
		public static float GetAxis(string name, PlayerID playerID = PlayerID.One)
		{
			float v;
			return InputHostHook.axes.TryGetValue(Key(name, playerID), out v) ? v : 0f;
		}

		public static float GetAxisRaw(string name, PlayerID playerID = PlayerID.One)
		{
			return GetAxis(name, playerID);
		}

		public static bool GetButton(string name, PlayerID playerID = PlayerID.One)
		{
			return InputHostHook.held.Contains(Key(name, playerID));
		}

		public static bool GetButtonDown(string name, PlayerID playerID = PlayerID.One)
		{
			return InputHostHook.down.Contains(Key(name, playerID));
		}

		public static bool GetButtonUp(string name, PlayerID playerID = PlayerID.One)
		{
			return InputHostHook.up.Contains(Key(name, playerID));
		}

		internal static string Key(string name, PlayerID playerID)
		{
			return playerID + "/" + name;
		}
	}

	/// <summary>
	/// The host's hook (not Luminosity's API): feeds the player's controls. ButtonDown/ButtonUp hold for the one
	/// frame after Press/Release and are cleared at that frame's end (EngineHook.LateUpdated).
	/// </summary>
	public static class InputHostHook
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> held = new HashSet<string>();
		internal static readonly HashSet<string> down = new HashSet<string>();
		internal static readonly HashSet<string> up = new HashSet<string>();

		/// <summary>Sets an axis; it keeps that value until set again.</summary>
		public static void SetAxis(string name, float value, PlayerID playerID = PlayerID.One)
		{
			axes[InputManager.Key(name, playerID)] = value;
		}

		public static void Press(string name, PlayerID playerID = PlayerID.One)
		{
			string key = InputManager.Key(name, playerID);
			if (held.Add(key))
			{
				down.Add(key);
				HookFrameEnd();
			}
		}

		public static void Release(string name, PlayerID playerID = PlayerID.One)
		{
			string key = InputManager.Key(name, playerID);
			if (held.Remove(key))
			{
				up.Add(key);
				HookFrameEnd();
			}
		}

		/// <summary>Releases every button and zeroes every axis.</summary>
		public static void Clear()
		{
			axes.Clear();
			held.Clear();
			down.Clear();
			up.Clear();
		}

		private static void HookFrameEnd()
		{
			// Re-subscribed on each press, so an engine reset that drops subscribers does not lose us.
			EngineHook.LateUpdated -= FrameEnd;
			EngineHook.LateUpdated += FrameEnd;
		}

		private static void FrameEnd(float dt)
		{
			down.Clear();
			up.Clear();
		}
	}
}
