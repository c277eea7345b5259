using System;
using UnityEngine;

/// <summary>
/// The framework's root: the build's configuration, the player's current location in the game
/// (menus and match set it; the news feed follows it), store links and the rating prompt.
/// Initializing it brings up the framework's services.
/// </summary>
public class GameEngine : GameEngineSingleton<GameEngine>
{
	/// <summary>
	/// Fixed values of this build.
	/// </summary>
	public class BuildConfiguration
	{
		public string appName = "Football";
		public string gameVersion = "1.0.0";
		public string gameVersionMultiplayerBase = "1.0";
		public string titleID = "F00B";
		public string appStoreURL = "market://details?id=com.example.football";
		public string appConfigBucket = "football-config";
		public string facebookInviteURL = "https://fb.me/football-example";
		public string facebookInvitePreviewURL = "https://www.example.com/football/invite.png";
		public bool isFacebookSDKSupported = true;
		public bool HasFriendSupport = true;
		public bool usesPhoton = true;
		public bool touchSupported = true;
		public bool moreGamesSupported = true;
		public bool supportsPatchDownload = true;
	}

	public static BuildConfiguration buildConfiguration = new BuildConfiguration();

	public delegate void LocationChangedDelegate(string location);

	public static event LocationChangedDelegate locationChangedEvent;

	string _location;

	public string location
	{
		get
		{
			return _location;
		}
		set
		{
			if (_location == value)
			{
				return;
			}
			_location = value;
			if (locationChangedEvent != null)
			{
				locationChangedEvent(value);
			}
		}
	}

	void Awake()
	{
		GameEngineSingleton<GameEngineStorage>.Initialize();
		GameEngineSingleton<GameEngineDevice>.Initialize();
		GameEngineSingleton<GameEngineQuality>.Initialize();
		GameEngineSingleton<GameEngineInput>.Initialize();
		GameEngineSingleton<GameEngineAudio>.Initialize();
		// The news feed takes its feeds from the app config, so it listens before that arrives.
		GameEngineSingleton<GameEngineNewsfeed>.Initialize();
		GameEngineSingleton<GameEngineAppConfig>.Initialize();
	}

	/// <summary>
	/// Store links get the app as referrer; other links stay as they are.
	/// </summary>
	public string MakeAffiliateLink(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			return url;
		}
		if (!url.StartsWith("market://", StringComparison.Ordinal) && url.IndexOf("play.google.com", StringComparison.Ordinal) < 0)
		{
			return url;
		}
		string referrer = "utm_source=" + buildConfiguration.appName + "&utm_medium=" + (location ?? "Unknown");
		return url + (url.Contains("?") ? "&" : "?") + "referrer=" + Uri.EscapeDataString(referrer);
	}

	/// <summary>
	/// Opens the app's store page to rate it. Without force the player is asked only once.
	/// </summary>
	public void AskToRateApp(bool force)
	{
		GameEnginePropertyList plist = GameEngineSingleton<GameEngineStorage>.Instance.plist;
		if (!force && plist.getBool("RateApp.Asked", false))
		{
			return;
		}
		plist.setBool("RateApp.Asked", true);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		string url = buildConfiguration.appStoreURL;
		if (Application.isEditor && url.Contains("market://"))
		{
			url = url.Replace("market://", "https://play.google.com/store/apps/");
		}
		Application.OpenURL(MakeAffiliateLink(url));
	}
}
