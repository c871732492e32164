// Stand-in for the publisher's CustomCode.CustomResourcesManager: only isInitPlugin, as src/LoadNextScene.cs
// calls it. The stand-in is ready from the start, so the callback runs on the next frame.
using System;

namespace CustomCode
{
	public static class CustomResourcesManager
	{
		public static void isInitPlugin(Action callback)
		{
			if (callback != null)
			{
				AMEvents.SdkMainLoop.Post(callback);
			}
		}
	}
}
