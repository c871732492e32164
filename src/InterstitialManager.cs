/*
 * Coordinates interstitial ads, full-screen and VIP offers, rewarded videos and the bottom banner.
 * Three UTC cooldowns are restored from GameStats in OnEnable and written back whenever they are
 * extended. They gate the banner, the shared interstitial/offer slot and the commercial-only mode.
 * ShowInterstitial alternates ads and offers when both are allowed. ShowAds and ShowReward store
 * one-shot callbacks that the AMEvents handlers fire on impression or close, and each opens a
 * WaitingPanel for up to three seconds. Remote switches come from GccParser, and InitCustomCode
 * reads them to set the first delays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UIManager;
using UnityEngine;
using TypeReferences;
using UnityEngine.Purchasing.Extension;

public class InterstitialManager : MonoBehaviour
{
	#region Singleton

	/// <summary>
	/// Searches the scene with FindObjectOfType on every access instead of caching, so each read
	/// pays that cost.
	/// </summary>
	public static InterstitialManager Instance
	{
		get { return FindObjectOfType<InterstitialManager>(); }
	}
	#endregion

	[SerializeField] private InterstitialInformation adsInformation;

	//cooldowns..
	private DateTime currentBottomBannerCoolDown = DateTime.UtcNow;
	/// <summary>
	/// A single cooldown shared by interstitial ads and offers; OfferTimerReady reads it.
	/// </summary>
	private DateTime currentAdsCoolDown = DateTime.UtcNow;
	/// <summary>
	/// Until this time passes, onlyCommercial mode asks IsCommercialReady instead of IsReady.
	/// </summary>
	private DateTime currentDisableCommercialReady = DateTime.UtcNow;

	/// <summary>
	/// Seconds the WaitingPanel stays open; it is waited in real time, so Time.timeScale does not
	/// stretch it.
	/// </summary>
	private const float blockTime = 3f;

	public delegate void RewardReadyDelegate();
	public static event RewardReadyDelegate RewardReadyEvent;

	public delegate void CrossDelegate();
	public static event CrossDelegate CrossEvent;

	/// <summary>
	/// Raised by RewardedVideo_Success and consumed in RewardedVideo_Closed to choose between the
	/// success and fail callbacks.
	/// </summary>
	private bool success = false;
	private bool staticOffer = false;

	private int width;
	private int height;

	//Ads checks..
	private bool adsReady = true;
	private bool rewardReady = true;

	private event Action OnRewardImpression;
	private event Action OnRewardSuccess;
	private event Action OnRewardFail;

	private event Action OnAdsImpression;
	private event Action OnAdsClosed;

	//Offer
	private bool offer = true;
	/// <summary>
	/// Flips in ShowOffer so the full-screen panel and the VIP offer alternate.
	/// </summary>
	private bool fullScreenOffer = true;

	private bool firstReady = true;

	void OnEnable()
	{
		// The manager and its AMEvents subscriptions persist across scene loads.
		DontDestroyOnLoad(gameObject);

		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		//Update bottom banner cooldown
		currentBottomBannerCoolDown = GameStats.TimerForBottomBanner;

		//Update all cooldown ads +screen
		currentAdsCoolDown = GameStats.TimerForAllBanner;
		currentDisableCommercialReady = GameStats.TimerForDisableCommercialReady;

		//Ads actions
		AMEvents.Ad.Interstitial.Ready += Interstitial_Ready;
		AMEvents.Ad.Interstitial.Impression += Interstitial_Impression;
		AMEvents.Ad.Interstitial.Closed += Interstitial_Closed;
		AMEvents.Ad.Interstitial.Unknown += Interstitial_Unknown;

		AMEvents.Ad.RewardedVideo.Ready += RewardedVideo_Ready;
		AMEvents.Ad.RewardedVideo.Impression += RewardedVideo_Impression;
		AMEvents.Ad.RewardedVideo.Closed += RewardedVideo_Closed;
		AMEvents.Ad.RewardedVideo.Unknown += RewardedVideo_Unknown;
		AMEvents.Ad.RewardedVideo.Success += RewardedVideo_Success;

		AMEvents.Ad.CrossClicked += CrossPurchase;

		width = Screen.width;
		height = Screen.height;
	}

	void OnDisable()
	{
		AMEvents.Ad.Interstitial.Ready -= Interstitial_Ready;
		AMEvents.Ad.Interstitial.Impression -= Interstitial_Impression;
		AMEvents.Ad.Interstitial.Closed -= Interstitial_Closed;
		AMEvents.Ad.Interstitial.Unknown -= Interstitial_Unknown;

		AMEvents.Ad.RewardedVideo.Ready -= RewardedVideo_Ready;
		AMEvents.Ad.RewardedVideo.Impression -= RewardedVideo_Impression;
		AMEvents.Ad.RewardedVideo.Closed -= RewardedVideo_Closed;
		AMEvents.Ad.RewardedVideo.Unknown -= RewardedVideo_Unknown;
		AMEvents.Ad.RewardedVideo.Success -= RewardedVideo_Success;
		AMEvents.Ad.CrossClicked -= CrossPurchase;
	}


	/// <summary>
	/// A time of zero or less leaves the timer untouched. Example: 30 sets readiness to now plus 30
	/// s and stores it in GameStats, which OnEnable restores from.
	/// </summary>
	public void AddTimeForBottomBanner(float time)
	{
		//Update bottom banner cooldown
		if (time > 0)
		{
			currentBottomBannerCoolDown = DateTime.UtcNow.AddSeconds(time);
			GameStats.TimerForBottomBanner = currentBottomBannerCoolDown;
		}
	}

	public void AddTimeForAllBanner(float time)
	{
		//Update all cooldown ads
		if (time > 0)
		{
			currentAdsCoolDown = DateTime.UtcNow.AddSeconds(time);
			GameStats.TimerForAllBanner = currentAdsCoolDown;
		}
	}

	public void AddTimeForDisableCommercialReady(float time)
	{
		//Update commercial-only cooldown
		if (time > 0)
		{
			currentDisableCommercialReady = DateTime.UtcNow.AddSeconds(time);
			GameStats.TimerForDisableCommercialReady = currentDisableCommercialReady;
		}
	}

	void CrossPurchase()
	{
		if (CrossEvent != null)
		{
			CrossEvent();
		}
	}

	#region Checks
	/// <summary>
	/// Ready once the stored time is now or earlier.
	/// </summary>
	private bool BottomBannerTimerReady
	{
		get
		{
			return DateTime.Compare(currentBottomBannerCoolDown, DateTime.UtcNow) <= 0;
		}
	}

	private bool DisableCommercialTimerReady
	{
		get
		{
			return DateTime.Compare(currentDisableCommercialReady, DateTime.UtcNow) <= 0;
		}
	}

	private bool OfferTimerReady
	{
		get
		{
			return DateTime.Compare(currentAdsCoolDown, DateTime.UtcNow) <= 0;
		}
	}

	private bool ContainPanelWithoutBottomBanner
	{
		get
		{
			// True as soon as any listed panel type is active in PanelManager.
			for (int i = 0; i < adsInformation.panelsWithoutBanners.Length; i++)
			{
				if (PanelManager.Instance.IsActivePanel(adsInformation.panelsWithoutBanners[i]))
				{
					return true;
				}
			}

			return false;
		}
	}

	private bool SmallBannerActivity
	{
		get
		{
			return GccParser.Instance.SmallBannerSettings.activity;
		}
	}

	private bool AdsActivity
	{
		get
		{
			return GccParser.Instance.AdsSettings.activity;
		}
	}

	private bool StaticOfferActivity
	{
		get
		{
			return GccParser.Instance.OfferSettings.staticOfferSettings.activity;
		}
	}

	private bool CarouselOfferActivity
	{
		get
		{
			return GccParser.Instance.OfferSettings.carouselOfferSettings.activity;
		}
	}

	private bool WelcomeOfferActivity
	{
		get
		{
			return GccParser.Instance.WelcomeOfferSettings.staticOfferSettings.activity;
		}
	}

	/// <summary>
	/// Checks run in order and the first failure returns false. Reading the property has a side
	/// effect: when every check passes, it calls EnableCross(false).
	/// </summary>
	public bool BottomBannerVisible
	{
		get
		{
			if (!SmallBannerActivity)
			{
				return false;
			}

			if (IsAdDisabled)
			{
				return false;
			}

			if (!BottomBannerTimerReady)
			{
				return false;
			}

			if (ContainPanelWithoutBottomBanner)
			{
				return false;
			}

			if (GameInfoParser.instance.gameInfo.paid)
			{
				return false;
			}

			if (Aspects.CurrentDevice == TypeOfDevice.iphoneX)
			{
				return false;
			}

			AMEvents.Ad.EnableCross(false);

			return true;
		}
	}
	#endregion

	/// <summary>
	/// Starts all three cooldowns from now using remote settings. Example: an appearing value of 60
	/// keeps interstitials and offers away for the first 60 s.
	/// </summary>
	public void InitCustomCode()
	{
		AMEvents.Ad.EnableCross(false);

		UpdateAdsStatus();

		AddTimeForAllBanner(GccParser.Instance.AdsSettings.appearing);
		AddTimeForBottomBanner(GccParser.Instance.SmallBannerSettings.appearing);
		AddTimeForDisableCommercialReady(GccParser.Instance.AdsSettings.commercialOnlyDisableTime);
	}
	
	#region Offers

	public void OpenStartOffer()
	{
		PanelManager.Instance.OpenCooperativePanel(typeof(WelcomeOfferPanel), PanelPosition.Last);
	}
	#endregion

	#region Advertisement..
	//Ask to update status of ads visible
	void UpdateAdsStatus()
	{
		// In onlyCommercial mode, readiness comes from IsCommercialReady while the disable timer
		// still runs, and from IsReady after it expires.
		if (GccParser.Instance.AdsSettings.onlyCommercial == true)
		{
			if (DisableCommercialTimerReady == false)
			{
				adsReady = AMEvents.Ad.Interstitial.IsCommercialReady();
			}
			else
			{
				adsReady = AMEvents.Ad.Interstitial.IsReady();
			}
		}
		else
		{
			adsReady = AMEvents.Ad.Interstitial.IsReady();
		}

		rewardReady = AMEvents.Ad.RewardedVideo.IsReady();
	}

	/// <summary>
	/// False once the start offer or VIP has been bought, when the welcome offer is switched off,
	/// or for paid builds.
	/// </summary>
	public bool WelcomeOfferReady
	{
		get
		{
			if (GameStats.GetBoughtPurchase(GameStats.startOfferID) > 0)
			{
				return false;
			}

			if (GameStats.GetBoughtPurchase(GameStats.VipID) > 0)
			{
				return false;
			}
			
			if (!WelcomeOfferActivity)
			{
				return false;
			}

			if (GameInfoParser.instance.gameInfo.paid)
			{
				return false;
			}

			return true;
		}
	}

	public bool OfferCanShow
	{
		get
		{
			// True when either offer type is active, or when boots are not bought even if both are
			// inactive.
			return StaticOfferActivity || CarouselOfferActivity || !BootsIsBought;
		}
	}

	public bool AdsCanShow
	{
		get
		{
			return AdsActivity && !IsAdDisabled;
		}
	}

	public bool OfferReady
	{
		get
		{
			// Needs offers or ads allowed, the shared cooldown elapsed, and a non-paid build.
			if (!OfferCanShow && !AdsCanShow)
			{
				return false;
			}

			if (!OfferTimerReady)
			{
				return false;
			}

			if (GameInfoParser.instance.gameInfo.paid)
			{
				return false;
			}

			if (firstReady)
			{
				firstReady = false;
				return true;
			}

			return true;
		}
	}

	public bool IsAdsReady
	{
		get
		{
			return adsReady;
		}
	}
	public bool IsRewardReady
	{
		get
		{
			// Falls back to a live query when the cached flag is false.
			return rewardReady || AMEvents.Ad.RewardedVideo.IsReady();
		}
	}

	public bool IsAdDisabled
	{
		get
		{
			return AMEvents.Ad.Banner.IsAdDisabled() || GameStats.GetBoughtNoAds();
		}
	}

	public bool BootsIsBought
	{
		get
		{
			return GameStats.BoughtBoots;
		}
	}
	#endregion

	public void DisableAd()
	{
		AMEvents.Ad.Banner.DisableAd();
	}

	void UpdateLastTimeShow()
	{
		AddTimeForAllBanner(GccParser.Instance.AdsSettings.period);
	}

	#region Ads
	/// <summary>
	/// Example with both allowed and offer true: the call shows an offer and flips offer, so the
	/// next ready call shows an ad. Nothing happens until OfferReady passes.
	/// </summary>
	public void ShowInterstitial()
	{
		if (OfferReady)
		{
			if (OfferCanShow && AdsCanShow)
			{
				if (offer)
				{
					ShowOffer();
				}
				else
				{
					ShowAds();
				}
				offer = !offer;
			}
			else if (OfferCanShow && !AdsCanShow)
			{
				ShowOffer();
			}
			else if (!OfferCanShow && AdsCanShow)
			{
				ShowAds();
			}
		}
	}

	/// <summary>
	/// Offers opened from a button do not restart the shared cooldown; every other offer does.
	/// </summary>
	public void CloseOffer()
	{
		if (!GameStats.fullScreenFromButton)
		{
			UpdateLastTimeShow();
		}
	}

	/// <summary>
	/// Replaces any earlier callbacks and restarts the cooldown at once. The impression and close
	/// handlers restart it again.
	/// </summary>
	public void ShowAds(Action Impression = null, Action Closed = null)
	{
		Analytics.Ads_Show();

		OnAdsImpression = Impression;
		OnAdsClosed = Closed;

		CallAds();
		UpdateLastTimeShow();

		ActivateBlockTimed();
	}

	void CallAds()
	{
		AMEvents.Ad.Interstitial.Show();
	}

	/// <summary>
	/// When boots are bought and ads are disabled, none of the branches opens a panel.
	/// </summary>
	void ShowOffer()
	{
		if (!BootsIsBought && !IsAdDisabled)
		{
			if (fullScreenOffer)
			{
				PanelManager.Instance.OpenCooperativePanel(typeof(FullScreenOfferPanel), PanelPosition.Last);
			}
			else
			{
				ShowVipOffer();
			}
			fullScreenOffer = !fullScreenOffer;
		}
		else if (BootsIsBought && !IsAdDisabled)
		{
			ShowVipOffer();
		}
		else if (!BootsIsBought && IsAdDisabled)
		{
			PanelManager.Instance.OpenCooperativePanel(typeof(FullScreenOfferPanel), PanelPosition.Last);
		}
	}


	/// <summary>
	/// staticOffer flips before the check, so with both types active the first call opens the
	/// static panel and the next opens the carousel.
	/// </summary>
	void ShowVipOffer()
	{
		if (CarouselOfferActivity && StaticOfferActivity)
		{
			staticOffer = !staticOffer;

			if (staticOffer)
			{
				PanelManager.Instance.OpenCooperativePanel(typeof(StaticOfferPanel), PanelPosition.Last);
			}
			else
			{
				PanelManager.Instance.OpenCooperativePanel(typeof(CarouselOfferPanel), PanelPosition.Last);
			}
		}
		else if (CarouselOfferActivity && !StaticOfferActivity)
		{
			PanelManager.Instance.OpenCooperativePanel(typeof(CarouselOfferPanel), PanelPosition.Last);
		}
		else if (!CarouselOfferActivity && StaticOfferActivity)
		{
			PanelManager.Instance.OpenCooperativePanel(typeof(StaticOfferPanel), PanelPosition.Last);
		}
	}
	#endregion
	#region Reward..
	/// <summary>
	/// Callbacks replace earlier ones and are fired by the RewardedVideo handlers on impression and
	/// close.
	/// </summary>
	public void ShowReward(string callFrom, Action Impression = null, Action Success = null, Action Fail = null)
	{
		OnRewardSuccess = Success;
		OnRewardImpression = Impression;
		OnRewardFail = Fail;

		AMEvents.Ad.RewardedVideo.Show();

		ActivateBlockTimed();
	}
	#endregion
	
	public void SetBannerVisible()
	{
		AMEvents.Ad.Banner.SetBannerVisible(BottomBannerVisible);
	}

	#region Block ADS
	void ActivateBlockTimed()
	{
		StartCoroutine(ShowBlock());
	}

	/// <summary>
	/// Opens WaitingPanel and closes it after blockTime. The close handlers may close it sooner.
	/// </summary>
	IEnumerator ShowBlock()
	{
		ActivateBlockBeforeAds(true);

		yield return new WaitForSecondsRealtime(blockTime);

		ActivateBlockBeforeAds(false);

		yield return null;
	}

	void ActivateBlockBeforeAds(bool value)
	{
		if (value)
		{
			PanelManager.Instance.OpenCooperativePanel(typeof(WaitingPanel), PanelPosition.Last);
		}
		else
		{
			PanelManager.Instance.ClosePanel(typeof(WaitingPanel));
		}
	}
	#endregion

	#region RewardedVideo
	/// <summary>
	/// The argument is ignored; only the flag matters.
	/// </summary>
	void RewardedVideo_Success(int obj)
	{
		success = true;
	}
	#endregion

	#region Interstitial
	void Interstitial_Ready()
	{
		adsReady = true;
	}

	void Interstitial_Impression()
	{
		Analytics.Ads_Imp();

		UpdateLastTimeShow();
		UpdateAdsStatus();

		// Game audio pauses while the ad shows and resumes in Interstitial_Closed.
		AudioListener.pause = true;

		if (OnAdsImpression != null)
		{
			OnAdsImpression();
			OnAdsImpression = null;
		}
	}

	void Interstitial_Closed()
	{
		Analytics.Ads_Close();

		UpdateLastTimeShow();
		UpdateAdsStatus();

		AudioListener.pause = false;

		if (OnAdsClosed != null)
		{
			OnAdsClosed();
			OnAdsClosed = null;
		}

		ActivateBlockBeforeAds(false);
	}

	/// <summary>
	/// Restarts the cooldown and refreshes readiness without firing callbacks.
	/// </summary>
	void Interstitial_Unknown()
	{
		UpdateLastTimeShow();
		UpdateAdsStatus();
	}
	#endregion

	#region RewardedVideo
	/// <summary>
	/// The static RewardReadyEvent lets listeners react whenever a rewarded video becomes
	/// available.
	/// </summary>
	void RewardedVideo_Ready()
	{
		rewardReady = true;

		if (RewardReadyEvent != null)
		{
			RewardReadyEvent();
		}
	}

	void RewardedVideo_Impression()
	{
		UpdateLastTimeShow();
		UpdateAdsStatus();

		AudioListener.pause = true;

		if (OnRewardImpression != null)
		{
			OnRewardImpression();
			OnRewardImpression = null;
		}
	}

	void RewardedVideo_Closed()
	{
		UpdateLastTimeShow();
		UpdateAdsStatus();

		AudioListener.pause = false;

		// Reset to false so a later close without a Success event goes to the fail path.
		if (success)
		{
			success = !success;

			if (OnRewardSuccess != null)
			{
				OnRewardSuccess();
				OnRewardSuccess = null;
			}
		}
		else
		{
			if (OnRewardFail != null)
			{
				OnRewardFail();
				OnRewardFail = null;
			}
		}

		ActivateBlockBeforeAds(false);
	}

	void RewardedVideo_Unknown()
	{
		UpdateAdsStatus();
	}
	#endregion
}
