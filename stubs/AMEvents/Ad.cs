// Stand-in for the publisher's AMEvents.Ad (banner, interstitial and rewarded-video ads): only what
// src/InterstitialManager.cs, src/NoAdsInAppHandler.cs and src/OfferInAppHandler.cs call. No ad network:
// an ad is always ready; Show plays it out over the following frames (Impression, then Success for a
// rewarded video, then Closed, then Ready for the next one). Ads charge and pay nothing.
using System;
using UnityEngine;

namespace AMEvents
{
	public static class Ad
	{
		public static event Action CrossClicked;

		private static bool crossEnabled;

		public static void EnableCross(bool enable)
		{
			crossEnabled = enable;
		}

		/// <summary>Host hook (not the SDK's API): the player taps the ad's cross; raises CrossClicked if the cross is enabled.</summary>
		public static void HostClickCross()
		{
			if (crossEnabled && CrossClicked != null)
			{
				CrossClicked();
			}
		}

		public static class Banner
		{
			private static bool adDisabled;
			private static bool visible;

			/// <summary>The no-ads flag (bought "no ads"), kept for this run.</summary>
			public static void DisableAd()
			{
				adDisabled = true;
				visible = false;
				Debug.Log("[AMEvents] ads disabled");
			}

			public static bool IsAdDisabled()
			{
				return adDisabled;
			}

			public static void SetBannerVisible(bool show)
			{
				show = show && !adDisabled;
				if (show != visible)
				{
					visible = show;
					Debug.Log("[AMEvents] bottom banner " + (show ? "shown" : "hidden"));
				}
			}

			/// <summary>Host/test hook (not the SDK's API): whether the bottom banner is on screen.</summary>
			public static bool IsVisible
			{
				get { return visible; }
			}
		}

		public static class Interstitial
		{
			public static event Action Ready;
			public static event Action Impression;
			public static event Action Closed;
			public static event Action Unknown;

			public static bool IsReady()
			{
				return true;
			}

			public static bool IsCommercialReady()
			{
				return true;
			}

			public static void Show()
			{
				Debug.Log("[AMEvents] interstitial shown");
				SdkMainLoop.PostSequence(
					() => { if (Impression != null) Impression(); },
					() => { if (Closed != null) Closed(); },
					() => { if (Ready != null) Ready(); });
			}
		}

		public static class RewardedVideo
		{
			public static event Action Ready;
			public static event Action Impression;
			public static event Action<int> Success;
			public static event Action Closed;
			public static event Action Unknown;

			public static bool IsReady()
			{
				return true;
			}

			public static void Show()
			{
				Debug.Log("[AMEvents] rewarded video shown");
				SdkMainLoop.PostSequence(
					() => { if (Impression != null) Impression(); },
					() => { if (Success != null) Success(1); },
					() => { if (Closed != null) Closed(); },
					() => { if (Ready != null) Ready(); });
			}
		}
	}
}
