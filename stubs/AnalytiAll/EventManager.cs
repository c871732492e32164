// Stand-in for the publisher's AnalytiAll analytics SDK: only EventManager.LogEvent and SetCustomData, as
// src/Analytics.cs and src/GCCconfigsHandler.cs call them. Nothing is sent anywhere: each event and its
// parameters are written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AnalytiAll
{
	public static class EventManager
	{
		/// <summary>One logged event (test hook, not the SDK's API).</summary>
		public class LoggedEvent
		{
			public string name;
			public Dictionary<string, string> parameters;

			public override string ToString()
			{
				if (parameters == null || parameters.Count == 0)
				{
					return name;
				}
				return name + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
			}
		}

		/// <summary>Test hook (not the SDK's API): the last events logged, oldest first, at most MaxKept.</summary>
		public static readonly List<LoggedEvent> LastEvents = new List<LoggedEvent>();

		/// <summary>Test hook (not the SDK's API): the custom data last set.</summary>
		public static Dictionary<string, string> CustomData = new Dictionary<string, string>();

		public const int MaxKept = 200;

		public static void LogEvent(string eventName)
		{
			LogEvent(eventName, null);
		}

		public static void LogEvent(string eventName, Dictionary<string, string> parameters)
		{
			LoggedEvent e = new LoggedEvent
			{
				name = eventName,
				parameters = parameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parameters)
			};
			lock (LastEvents)
			{
				LastEvents.Add(e);
				if (LastEvents.Count > MaxKept)
				{
					LastEvents.RemoveAt(0);
				}
			}
			Debug.Log("[analytics] " + e);
		}

		public static void SetCustomData(Dictionary<string, string> data)
		{
			CustomData = data == null ? new Dictionary<string, string>() : new Dictionary<string, string>(data);
			Debug.Log("[analytics] custom data {" + string.Join(", ", CustomData.Select(p => p.Key + "=" + p.Value)) + "}");
		}
	}
}
