// Stand-in for the publisher's AMEvents SDK entry class (ads, consent, connectivity): only isInit and
// isInitPlugin, as src/GDPR.cs calls them. The stand-in is ready from the start.
using System;

namespace AMEvents
{
	public class AMEvents
	{
		public static bool isInit
		{
			get { return true; }
		}

		/// <summary>The plugin is ready at start, so the callback runs on the next frame.</summary>
		public static void isInitPlugin(Action callback)
		{
			if (callback != null)
			{
				SdkMainLoop.Post(callback);
			}
		}
	}
}
