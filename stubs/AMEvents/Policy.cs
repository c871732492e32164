// Stand-in for the publisher's AMEvents.Policy (consent / privacy policy): only what src/GDPR.cs and
// src/OptionsPanel.cs call. There is no consent dialog to show; the calls are logged.
using System;
using UnityEngine;

namespace AMEvents
{
	public static class Policy
	{
		public static void StartGDPR()
		{
			Debug.Log("[AMEvents] GDPR consent flow started (nothing to ask: no personal data is collected)");
		}

		public static void ShowPolicyContent()
		{
			Debug.Log("[AMEvents] privacy policy: " + GetPrivacyUrl());
		}

		/// <summary>From the environment variable GAME_PRIVACY_URL; "http://127.0.0.1/privacy" when it is not set.</summary>
		public static string GetPrivacyUrl()
		{
			string url = Environment.GetEnvironmentVariable("GAME_PRIVACY_URL");
			return string.IsNullOrEmpty(url) ? "http://127.0.0.1/privacy" : url;
		}
	}
}
