// Part of the stand-in for the publisher's AMEvents SDK (not an SDK API): runs the SDK's callbacks on the
// game's main loop, a step per engine frame, from EngineHook.Updated. Work from other threads (HTTP answers)
// is queued here and dispatched on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AMEvents
{
	internal static class SdkMainLoop
	{
		private static readonly object gate = new object();
		private static readonly List<Action> queued = new List<Action>();
		private static readonly List<Queue<Action>> sequences = new List<Queue<Action>>();

		private static void Hook()
		{
			// Re-subscribed on every post, so an engine reset that drops subscribers does not lose us.
			EngineHook.Updated -= Pump;
			EngineHook.Updated += Pump;
		}

		/// <summary>Runs the action on the next frame's Updated (safe from any thread).</summary>
		public static void Post(Action action)
		{
			lock (gate)
			{
				queued.Add(action);
			}
			Hook();
		}

		/// <summary>Runs the steps one per frame, starting on the next frame.</summary>
		public static void PostSequence(params Action[] steps)
		{
			lock (gate)
			{
				sequences.Add(new Queue<Action>(steps));
			}
			Hook();
		}

		private static void Pump(float dt)
		{
			List<Action> now = new List<Action>();
			lock (gate)
			{
				now.AddRange(queued);
				queued.Clear();
				for (int i = sequences.Count - 1; i >= 0; i--)
				{
					if (sequences[i].Count > 0)
					{
						now.Insert(0, sequences[i].Dequeue());
					}
				}
				sequences.RemoveAll(q => q.Count == 0);
			}
			foreach (Action a in now)
			{
				a();
			}
		}
	}
}
