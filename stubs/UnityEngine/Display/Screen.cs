// Stand-in for Unity's UnityEngine.Screen and SleepTimeout (engine not rebuilt): only the members the game calls.
// The screen size comes from the environment variables GAME_SCREEN_WIDTH / GAME_SCREEN_HEIGHT (default 1920x1080).
using System;

namespace UnityEngine
{
	public static class Screen
	{
		private static int? s_Width;
		private static int? s_Height;

		public static int width
		{
			get
			{
				if (s_Width == null)
					s_Width = FromEnv("GAME_SCREEN_WIDTH", 1920);
				return s_Width.Value;
			}
		}

		public static int height
		{
			get
			{
				if (s_Height == null)
					s_Height = FromEnv("GAME_SCREEN_HEIGHT", 1080);
				return s_Height.Value;
			}
		}

		/// <summary>Kept only (there is no display to keep awake).</summary>
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		private static int FromEnv(string name, int fallback)
		{
			string s = Environment.GetEnvironmentVariable(name);
			int v;
			if (!string.IsNullOrEmpty(s) && int.TryParse(s.Trim(), out v) && v > 0)
				return v;
			return fallback;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
