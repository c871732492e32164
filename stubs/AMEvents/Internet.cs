// Stand-in for the publisher's AMEvents.Internet connectivity check: only what src/InternetManager.cs calls.
// CheckInternetAccess does a real HTTP GET of the page and raises Succeeded (a success status with a
// non-empty body) or NotEstablished on the game's main loop.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace AMEvents
{
	public static class Internet
	{
		public static event Action Succeeded;
		public static event Action NotEstablished;

		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private static int pending;

		/// <summary>Host/test hook (not the SDK's API): checks started whose answer is not dispatched yet.</summary>
		public static int PendingChecks
		{
			get { return Volatile.Read(ref pending); }
		}

		public static void CheckInternetAccess(string url)
		{
			Interlocked.Increment(ref pending);
			Task.Run(async () =>
			{
				bool ok;
				try
				{
					using (HttpResponseMessage answer = await client.GetAsync(url))
					{
						string body = await answer.Content.ReadAsStringAsync();
						ok = answer.IsSuccessStatusCode && !string.IsNullOrEmpty(body);
					}
				}
				catch (Exception)
				{
					ok = false;
				}
				SdkMainLoop.Post(() =>
				{
					Interlocked.Decrement(ref pending);
					if (ok)
					{
						if (Succeeded != null) Succeeded();
					}
					else
					{
						if (NotEstablished != null) NotEstablished();
					}
				});
			});
		}
	}
}
