/*
 * Singleton front end that connects game code to an ad adapter, which Awake creates as the Heyzap
 * subclass and Update ticks every frame. Whether to show an interstitial is decided by a cloud
 * script that answers with Show and Rewarded flags. Show and hide notifications fan out to static
 * events. Offerwall rewards flow through a one-shot callback that ShowOfferwall stores and
 * RewardOfferwall consumes, and a five-second repeating CheckOfferwall polls currency deltas only
 * while pauseOfferwall is false, which Awake sets to true. Both ShowRewardedVideo overloads finish
 * synchronously by calling their completion callback before returning.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using Heyzap;


[Prefab("")]
public class GameEngineAds : GameEngineSingleton<GameEngineAds>
{
	public GameObject gameEngineBannerCanvasPrefab;
	public GameObject gameEngineInterstitialCanvasPrefab;
	public GameObject gameEngineRewardedInterstitialCanvasPrefab;
	
	public static event Action<bool> OnRewardedComplete;
	public static event Action<string, string, int> OnOfferwallComplete;

	public static event Action OnAdBannerChanged;
	public static event Action OnShowInterstitial;
	public static event Action OnHideInterstitial;

	public static event Action OnShowOfferwall;
	public static event Action OnHideOfferwall;

	/// <summary>
	/// Created in Awake; every method below that touches it checks for null first, so with no
	/// adapter the availability queries return false and fetches do nothing.
	/// </summary>
	GameEngineAdsAdapter adapter;

	public bool pauseOfferwall = true;
	bool allowRewardedAsIntersitial;
	/// <summary>
	/// Written by ShowInterstitial and read by GetRewardedRequestTag, which prefers it over the
	/// engine location whenever it is non-empty.
	/// </summary>
	public string requestedTagRewarded;
	public string requestedTagInterstitial;

    public string rewardedVideoAvailabilityMessage;

	
	void Awake()
	{
		rewardedVideoAvailabilityMessage = null;
		
		requestedTagRewarded = null;
		requestedTagInterstitial = null;

		adapter = new GameEngineAdsAdapterHeyzap();

		pauseOfferwall = true;

		// Unity looks up CheckOfferwall by its string name and calls it after 5 seconds, then
		// every 5 seconds, so renaming that method silently stops the polling.
		this.InvokeRepeating("CheckOfferwall", 5f, 5f);
	}

	/// <summary>
	/// An empty location returns without calling either callback, and an account in an invalid
	/// state goes straight to the negative callback. Otherwise the cloud script decides. Show true
	/// calls onShowInterstitial with the Rewarded flag, while Show false, a missing Show key or a
	/// script error calls onShouldNotShowInterstitial. When Show is true but onShowInterstitial is
	/// null, neither callback runs.
	/// </summary>
	public void ShouldShowInterstitial(string location, Action<bool> onShowInterstitial, Action onShouldNotShowInterstitial = null)
	{
		if (string.IsNullOrEmpty(location))
		{
			return;
		}
		if (GameEngineSingleton<PlayerAccount>.Instance.ErrorOnInvalidState())
		{
			if (onShouldNotShowInterstitial != null)
			{
				onShouldNotShowInterstitial();
			}
			return;
		}
		GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("ShouldShowInterstitial", new Dictionary<string, object>
		{
			{
				"Tag",
				location
			},
			{
				"SessionTime",
				GameEngineSingleton<GameEngineStorage>.Instance.playedSecondsSession
			},
			{
				"PlayTime",
				GameEngineSingleton<GameEngineStorage>.Instance.playedSeconds
			}
		}, delegate(GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments)
		{
			if (resultArguments != null && resultArguments.ContainsKey("Show"))
			{
				bool show = (bool)resultArguments["Show"];
				// The response must carry Rewarded whenever it carries Show, because both are read
				// by direct key access and cast to bool.
				bool rewarded = (bool)resultArguments["Rewarded"];
				if (show)
				{
					if (onShowInterstitial != null)
					{
						onShowInterstitial(rewarded);
						return;
					}
				}
				else if (onShouldNotShowInterstitial != null)
				{
					onShouldNotShowInterstitial();
					return;
				}
			}
			else if (onShouldNotShowInterstitial != null)
			{
				onShouldNotShowInterstitial();
			}
		}, delegate(GameEnginePlayerAccountErrorExecuteCloudScript error)
		{
			if (onShouldNotShowInterstitial != null)
			{
				onShouldNotShowInterstitial();
			}
		});
	}

	/// <summary>
	/// Hours are used from 3600 seconds up and minutes below that, with Mathf.Round picking the
	/// count. For example, 5400 s gives 1.5, which rounds to "2 hours". 3000 s gives "50 minutes",
	/// 3590 s rounds to "60 minutes", and anything under 60 s reads "1 minute".
	/// </summary>
	public string GetTimeStringFor(float seconds)
	{
		if (seconds >= 3600f)
		{
			int hours = (int)Mathf.Round(seconds / 3600f);
			if (hours == 1)
			{
				return "1 hour";
			}
			return hours + " hours";
		}
		else
		{
			if (seconds < 60f)
			{
				return "1 minute";
			}
			int minutes = (int)Mathf.Round(seconds / 60f);
			if (minutes == 1)
			{
				return "1 minute";
			}
			return minutes + " minutes";
		}
	}

	/// <summary>
	/// Records the tag as both the interstitial and the rewarded request tag for the Get…RequestTag
	/// methods, then returns false without involving the adapter.
	/// </summary>
	public bool ShowInterstitial(string tag)
	{
		requestedTagInterstitial = tag;
		requestedTagRewarded = tag;
		return false;
	}

	/// <summary>
	/// Logs and invokes onFinished straight away on the caller's stack; a null onFinished leaves
	/// this as a log only.
	/// </summary>
	public void ShowRewardedVideo(Menu menu, string requestTag, Action onFinished, Action<GameEngineAdsRewardedVideoResult, GameEnginePlayerAccountErrorExecuteCloudScript> onDone = null)
	{
        Debug.Log("dev--奖励视频回调成功");
        if (onFinished != null)
		{
			onFinished();
		}
    }

	public bool IsRewardedVideoAvailable()
	{
		return adapter != null && adapter.IsRewardedVideAvailable();
	}

	/// <summary>
	/// Fires once and then clears the event, so every subscriber is dropped after one notification
	/// and must subscribe again for the next video.
	/// </summary>
	public void RewardedInterstitialComplete(bool didComplete)
	{
		if (OnRewardedComplete != null)
		{
			OnRewardedComplete(didComplete);
			OnRewardedComplete = null;
		}
	}

	/// <summary>
	/// banner is reset to Rect.zero first so a null adapter still leaves a defined value; otherwise
	/// the adapter's out value and return value are passed through.
	/// </summary>
	public bool GetCurrentBannerDimensions(ref Rect banner)
	{
		banner = Rect.zero;
		return adapter != null && adapter.GetCurrentBannerDimensions(out banner);
	}

	public void WillShowInterstitial()
	{
		
		if (OnShowInterstitial != null)
		{
			OnShowInterstitial();
		}
	}

	public void WillHideInterstitial()
	{
		if (OnHideInterstitial != null)
		{
			OnHideInterstitial();
		}
	}

	/// <summary>
	/// Reports the shown interstitial to the cloud script only for logged-in users, tagged with the
	/// engine location or "Unknown". No result or error callbacks are given, so the outcome is not
	/// observed.
	/// </summary>
	public void DidShowInterstitial()
	{
		if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
		{
			string location = (!string.IsNullOrEmpty(GameEngineSingleton<GameEngine>.Instance.location)) ? GameEngineSingleton<GameEngine>.Instance.location : "Unknown";
			GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("DidShowInterstitial", new Dictionary<string, object>
			{
				{
					"Tag",
					location
				}
			}, null, null);
		}
	}

	public void WillShowOfferwall()
	{
		
		if (OnShowOfferwall != null)
		{
			OnShowOfferwall();
		}
	}

	public void WillHideOfferwall()
	{
		if (OnHideOfferwall != null)
		{
			OnHideOfferwall();
		}
	}

	public void FetchRewardedVideo()
	{
		if (adapter == null)
		{
			return;
		}
		adapter.FetchRewardedVideo();
	}

	public void FetchOfferwall()
	{
		if (adapter == null)
		{
			return;
		}
		adapter.FetchOfferwall();
	}

	public bool IsOfferwallAvailable()
	{
		return adapter != null && adapter.IsOfferwallAvailable();
	}

	/// <summary>
	/// The callback is stored before the adapter is asked, so a reward arriving during display can
	/// find it. If the adapter declines, the callback is cleared and false is returned, so it
	/// cannot fire on a later reward.
	/// </summary>
	public bool ShowOfferwall(Action<string, string, int> action)
	{
		if (adapter == null)
		{
			return false;
		}
		OnOfferwallComplete = action;
		if (!adapter.ShowOfferwall(GameEngineSingleton<GameEngine>.Instance.location))
		{
			Debug.Log("GameEngineAds: no offerwall available");
			OnOfferwallComplete = null;
			return false;
		}
		return true;
	}

	public void ForceHideBanner(bool forceHide)
	{
	}

	/// <summary>
	/// Delivers the reward at most once per ShowOfferwall, clearing the stored callback even when
	/// it was already null.
	/// </summary>
	public void RewardOfferwall(string currencyID, string currencyName, int amount)
	{
		if (OnOfferwallComplete != null)
		{
			OnOfferwallComplete(currencyID, currencyName, amount);
		}
		OnOfferwallComplete = null;
	}

	/// <summary>
	/// Called from the InvokeRepeating set up in Awake. It is skipped while paused or logged out;
	/// otherwise it asks the adapter for balance changes of two fixed currency ids.
	/// </summary>
	public void CheckOfferwall()
	{
		if (pauseOfferwall)
		{
			return;
		}
		if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
		{
			return;
		}
		if (adapter == null)
		{
			return;
		}
		adapter.CheckOfferwall("cn");
		adapter.CheckOfferwall("ca");
	}

	/// <summary>
	/// The tag is resolved in this order: the explicit tag from ShowInterstitial, then the engine
	/// location, then "Unknown". For example, after ShowInterstitial("") with an empty location,
	/// the result is "Unknown".
	/// </summary>
	public string GetInterstitialRequestTag()
	{
		if (!string.IsNullOrEmpty(requestedTagInterstitial))
		{
			return requestedTagInterstitial;
		}
		if (string.IsNullOrEmpty(GameEngineSingleton<GameEngine>.Instance.location))
		{
			return "Unknown";
		}
		return GameEngineSingleton<GameEngine>.Instance.location;
	}

	/// <summary>
	/// Same fallback chain as GetInterstitialRequestTag, starting from requestedTagRewarded.
	/// </summary>
	public string GetRewardedRequestTag()
	{
		if (!string.IsNullOrEmpty(requestedTagRewarded))
		{
			return requestedTagRewarded;
		}
		if (string.IsNullOrEmpty(GameEngineSingleton<GameEngine>.Instance.location))
		{
			return "Unknown";
		}
		return GameEngineSingleton<GameEngine>.Instance.location;
	}

	/// <summary>
	/// Forwards the Unity frame tick so the adapter can poll input every frame.
	/// </summary>
	public void Update()
	{
		if (adapter != null)
		{
			adapter.Update();
		}
	}

    /// <summary>
    /// Holds the callback from the one-argument ShowRewardedVideo. It is not cleared after firing,
    /// so any later call to OnRewardedVideoCallBack runs it again.
    /// </summary>
    Action myfinished;
    /// <summary>
    /// Notifies MyAdvertisementManager and then completes immediately through
    /// OnRewardedVideoCallBack, so onFinished runs before this method returns.
    /// </summary>
    public void ShowRewardedVideo(Action onFinished)
    {
        MyAdvertisementManager.OnShowVideoAds();
        myfinished = onFinished;
        OnRewardedVideoCallBack("1");
    }
    /// <summary>
    /// Runs the stored callback if one is set; with a null callback nothing is logged or called.
    /// </summary>
    private void OnRewardedVideoCallBack(string id)
    {
        if (myfinished != null)
        {
            Debug.Log("dev-GameEngineAds-视频奖励回调成功--ShowRewardedVideo=="+gameObject.name);
            myfinished();
        }
    }


}
