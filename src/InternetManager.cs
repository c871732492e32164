/*
 * Decides whether the network is reachable and answers callers through one-shot success and fail
 * callbacks. InternetRequest registers the callbacks and then either starts a fresh check or,
 * inside the cooldown window, replays the cached isConnected result. A fresh check goes through
 * AMEvents.Internet.CheckInternetAccess when the custom checker flag is on, and through its own
 * UnityWebRequest GET coroutine otherwise. currentDateTime holds the earliest moment a new check
 * may start, and isProgress marks a check in flight. InternetAvailable and InternetIsNotAvailable
 * fire the pending callbacks and clear them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class InternetManager : GenericSingletonClass<InternetManager>
{
	/// <summary>
	/// Set to true by every InternetRequest and reset to false only when a result helper runs.
	/// </summary>
	[SerializeField] private bool isProgress;
	private bool isConnected;
	/// <summary>
	/// Earliest UTC time a new check may be sent; OnEnable sets it to now, so the first request
	/// always checks.
	/// </summary>
	private DateTime currentDateTime;
	
	private string url = "https://connectivity.example/admin/files/check_connection.html";
	private float delayBeforeRequest = 10f;
	/// <summary>
	/// Used as the UnityWebRequest timeout in seconds by the coroutine check.
	/// </summary>
	private int maxLoadTime = 10;

	//custom code settings..
	private bool isCustomCodeInternetChecker = true;

	/// <summary>
	/// OnSuccess and OnFail pile up handlers across calls until a result clears both; OnImpression
	/// is replaced on each call, not combined.
	/// </summary>
	private event Action OnImpression;
	private event Action OnSuccess;
	private event Action OnFail;

	void OnEnable()
	{
		currentDateTime = DateTime.UtcNow;

		AMEvents.Internet.Succeeded += YourSucceededHandler;
		AMEvents.Internet.NotEstablished += YourNotEstablishedHandler;
	}

	void OnDisable()
	{
		AMEvents.Internet.Succeeded -= YourSucceededHandler;
		AMEvents.Internet.NotEstablished -= YourNotEstablishedHandler;
	}

	/// <summary>
	/// Results from AMEvents are ignored while the custom checker is off, so only the coroutine
	/// settles callbacks then.
	/// </summary>
	private void YourSucceededHandler()
	{
		if (isCustomCodeInternetChecker == true)
		{
			InternetAvailable();
		}
	}

	private void YourNotEstablishedHandler()
	{
		if (isCustomCodeInternetChecker == true)
		{
			InternetIsNotAvailable();
		}
	}

	public void SetIsCustomCodeInternetChecker(bool newIsCustomCodeInternetChecker)
	{
		isCustomCodeInternetChecker = newIsCustomCodeInternetChecker;
	}

	public bool GetIsCustomCodeInternetChecker()
	{
		return isCustomCodeInternetChecker;
	}

	public void SetURL(string newURL)
	{
		url = newURL;
	}

	public string GetURL()
	{
		return url;
	}

	public void SetDelayBeforeRequest(float newDelayBeforeRequest)
	{
		delayBeforeRequest = newDelayBeforeRequest;
	}

	public float GetDelayBeforeRequest()
	{
		return delayBeforeRequest;
	}

	public void SetMaxLoadTime(int newMaxLoadTime)
	{
		maxLoadTime = newMaxLoadTime;
	}

	public int GetMaxLoadTime()
	{
		return maxLoadTime;
	}


	/// <summary>
	/// Only carrier data or local network reachability counts; anything else fails at once without
	/// any request.
	/// </summary>
	bool InternetPossible()
	{
		switch (Application.internetReachability)
		{
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				return true;
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Example with a delay of 10 s: a call at t=0 sends a check and moves the window to t=10. A
	/// call at t=4 while that check is pending only adds its callbacks, so the same result answers
	/// it. A call at t=6 after the result replays the cached isConnected at once.
	/// </summary>
	public void InternetRequest(Action Impression, Action Success, Action Fail)
	{
		// A check still pending answers this caller too.
		bool pending = isProgress;
		OnSuccess += Success;
		OnFail += Fail;
		OnImpression = Impression;
		
		// Sets isProgress; the cached and unreachable branches below reset it at once through the
		// result helpers.
		InternetTestImpression();

		if (InternetPossible())
		{
			if (DateTime.Compare(currentDateTime, DateTime.UtcNow) <= 0)
			{
				currentDateTime = DateTime.UtcNow.AddSeconds(delayBeforeRequest);

				if (isCustomCodeInternetChecker == true)
				{
					AMEvents.Internet.CheckInternetAccess(url);
				}
				else
				{
					CheckInternetConnection();
				}
			}
			else if (!pending)
			{
				if (isConnected)
				{
					InternetAvailable();
				}
				else
				{
					InternetIsNotAvailable();
				}
			}
		}
		else
		{
			InternetIsNotAvailable();
		}
	}

	public void InternetRequest(Action Success, Action Fail)
	{
		InternetRequest(null, Success, Fail);
	}

	public void InternetRequest(Action Success)
	{
		InternetRequest(null, Success, null);
	}

	void InternetTestImpression()
	{
		if (OnImpression != null)
		{
			OnImpression();
			OnImpression = null;
		}

		isProgress = true;
	}



	void InternetIsNotAvailable()
	{
		if (OnFail != null)
		{
			OnFail();
			OnFail = null;
		}
		OnSuccess = null;

		isConnected = false;
		isProgress = false;
	}

	void InternetAvailable()
	{
		if (OnSuccess != null)
		{
			OnSuccess();
			OnSuccess = null;
		}
		OnFail = null;

		isConnected = true;
		isProgress = false;
	}

	private void CheckInternetConnection()
	{
		StartCoroutine(RequestInternetConnection());
	}

	private IEnumerator RequestInternetConnection()
	{
		// The request is disposed when the block ends, after the result helpers have run.
		using (UnityWebRequest www = UnityWebRequest.Get(url))
		{
			www.timeout = maxLoadTime;

			yield return www.SendWebRequest();

			// Any error text, or a 400 or 502 status, counts as no access.
			if (!String.IsNullOrEmpty(www.error) || www.responseCode ==  400 || www.responseCode == 502)
			{
				InternetIsNotAvailable();
			}
			else
			{
				// An empty body also counts as failure, even when the status is fine.
				if (String.IsNullOrEmpty(www.downloadHandler.text))
				{
					InternetIsNotAvailable();
				}
				else
				{
					InternetAvailable();
				}
			}
		}
	}
}
