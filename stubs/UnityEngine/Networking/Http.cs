// Shared HTTP plumbing of the networking stand-ins (WWW, UnityWebRequest): one HttpClient for the process.
// Not a Unity API.
using System;
using System.Net.Http;

namespace UnityEngine.Networking
{
	internal static class Http
	{
		// No client-wide timeout: each request brings its own (UnityWebRequest.timeout) or none (WWW).
		internal static readonly HttpClient Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		internal static bool IsFile(string url, out string path)
		{
			path = null;
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
			{
				path = uri.LocalPath;
				return true;
			}
			return false;
		}
	}
}
