using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;

[Prefab]
public class GameEngineNewsfeed : GameEngineSingleton<GameEngineNewsfeed>
{
	ArrayList feeds;
	public GameObject gameEngineNewsFeedMenuPrefab;
	GameEngineNewsfeedMenu gameEngineNewsFeedMenu;

    System.DateTime nextShowDate;
	int showEverySeconds = 3600;
	string showLocations;
	string hideLocations;

	[HideInInspector]
	public bool isShowing = false;
	    public int pacingFirstInterstitialAfterMinutes;

	    public bool imageIsDownloadingPortrait = false;
    public bool imageIsDownloadingLandscape = false;

	void Awake() {
		GameEngineAppConfig.appConfigDownloadedEvent += OnAppConfigDownloaded;
		GameEngine.locationChangedEvent += OnLocationChanged;
		nextShowDate = GameEngineSingleton<GameEngineStorage>.Instance.plist.getDate("NewsfeedNextShownDate", System.DateTime.MinValue);
	}

	public void OnLocationChanged(string location) {
        Debug.Log("haha--GameEngineNewFeed显示外链44");
}

	public Texture2D DownloadNewsfeedImage(WWW www, string filename, string filepath) {
		
		byte[] bytes;
		if (filename.Contains (".jpg")) {
			bytes = www.texture.EncodeToJPG ();
		} else {
			bytes = www.texture.EncodeToPNG ();
		}

		Texture2D tex = new Texture2D(4,4);
		tex.LoadImage(bytes);
		GameEngineTextureScale.Bilinear(tex, 1024, 1024);
		if (filename.Contains (".jpg")) {
			bytes = tex.EncodeToJPG ();
		} else {
			bytes = tex.EncodeToPNG ();
		}

		File.WriteAllBytes(filepath, bytes);
		Debug.Log ("GameEngineNewsfeed: Saving downloaded image " + filename + " to " + filepath);
		return tex;
	}

	
		
	IEnumerator DownloadLandscapeNewsfeedImage(GameEngineNewsfeedFeed feed) {
		Debug.Log ("GameEngineNewsfeed: Downloading landscape newsfeed image " + feed.imageUrlLandscape);
		WWW www = new WWW(feed.imageUrlLandscape);
		yield return www;

		if (string.IsNullOrEmpty (www.error)) {
			feed.imageTextureLandscape = DownloadNewsfeedImage (www, feed.imageLocalFileNameLandscape, feed.imageLocalFilePathLandscape);
			imageIsDownloadingLandscape = false;

			if (feed.imageTextureLandscape != null) {
                Debug.Log("haha--GameEngineNewFeed显示外链22");
            } else {
				GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent ("Newsfeed:Error:ImageFetchFailed:Unknown Error");
			}

		}
		else {
			imageIsDownloadingLandscape = false;
			GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent ("Newsfeed:Error:ImageFetchFailed:" + www.error);
			Debug.Log ("GameEngineNewsfeed: Failed to download landscape image " + www.error);
		}
	
	}

	IEnumerator DownloadPortraitNewsfeedImage(GameEngineNewsfeedFeed feed) {
		Debug.Log ("GameEngineNewsfeed: Downloading portrait newsfeed image " + feed.imageUrlPortrait);
		WWW www = new WWW(feed.imageUrlPortrait);
		yield return www;
		
		if (string.IsNullOrEmpty (www.error)) {
			feed.imageTexturePortrait = DownloadNewsfeedImage (www, feed.imageLocalFileNamePortrait, feed.imageLocalFilePathPortrait);
			imageIsDownloadingPortrait = false;

			if (feed.imageTexturePortrait != null) {

                Debug.Log("haha--GameEngineNewFeed显示外链3");
            } else {
				GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent ("Newsfeed:Error:ImageFetchFailed:Unknown Error");
			}
		}
		else {
			imageIsDownloadingPortrait = false;
			GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent ("Newsfeed:Error:ImageFetchFailed:" + www.error);
			Debug.Log ("GameEngineNewsfeed: Failed to download portrait image " + www.error);
		}

		
	}

	void OnAppConfigDownloaded() {
		if (GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig == null) {
			return;
		}

		feeds = new ArrayList ();
		GameEnginePropertyList newsfeedSettings = (GameEnginePropertyList) GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig.GetValueForPath("Newsfeed");
		if (newsfeedSettings != null && newsfeedSettings.getBool("Enabled", false)) {

			showLocations = newsfeedSettings.getString("ShowLocations", showLocations);
			hideLocations = newsfeedSettings.getString("HideLocations", hideLocations);
			showEverySeconds = newsfeedSettings.getInt("ShowEverySeconds", showEverySeconds);
			GameEnginePropertyList pacingSettings = (GameEnginePropertyList) GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig.GetValueForPath("Newsfeed/Pacing");
			if (pacingSettings != null) {
				pacingFirstInterstitialAfterMinutes = pacingSettings.getInt("FirstNewsfeedAfterMinutes", 0);
			}

			ArrayList feedSettings = (ArrayList) newsfeedSettings.GetValueForPath("Feeds");
	
			foreach(GameEnginePropertyList entry in feedSettings) {
				if (entry.getBool("Enabled", false)) {
					GameEngineNewsfeedFeed feed = new GameEngineNewsfeedFeed();
					feed.isEnabled = true;
					feed.name = entry.getString("Name", "Unknown");

					feed.linkUrl = entry.getString("Link");
					if (feed.linkUrl != null) {
						feed.linkAnalyticsUrl = entry.getString("LinkAnalytics");

						feed.imageLocalFileNameLandscape = entry.getString("ImageLocalFileNameLandscape");
						feed.imageLocalFileNamePortrait = entry.getString("ImageLocalFileNamePortrait");

						if (feed.imageLocalFileNameLandscape != null) {
							string localFilesFolder = Path.Combine (Application.persistentDataPath, "Newsfeed");
							Directory.CreateDirectory (localFilesFolder);
							feed.imageLocalFilePathLandscape = NewsfeedFilePath (localFilesFolder, feed.imageLocalFileNameLandscape);
						}
						else {
							feed.imageLocalFilePathLandscape = null;
						}

						if (feed.imageLocalFileNamePortrait != null) {
							string localFilesFolder = Path.Combine (Application.persistentDataPath, "Newsfeed");
							Directory.CreateDirectory (localFilesFolder);
							feed.imageLocalFilePathPortrait = NewsfeedFilePath (localFilesFolder, feed.imageLocalFileNamePortrait);
						}
						else {
							feed.imageLocalFilePathPortrait = null;
						}

						feed.imageUrlLandscape = entry.getString("ImageURLLandscape");
						feed.imageUrlPortrait = entry.getString("ImageURLPortrait");
	
						feeds.Add(feed);

						// try to load image from cache file first

						if (!string.IsNullOrEmpty (feed.imageLocalFilePathLandscape)) {
							if (File.Exists (feed.imageLocalFilePathLandscape)) {
								Debug.Log ("GameEngineNewsfeed: Loading cached landscape image from " + feed.imageLocalFilePathLandscape);
								byte[] bytes = File.ReadAllBytes (feed.imageLocalFilePathLandscape);
								feed.imageTextureLandscape = new Texture2D (4, 4);
								feed.imageTextureLandscape.LoadImage (bytes);
							} else {
								imageIsDownloadingLandscape = true;
								StartCoroutine ("DownloadLandscapeNewsfeedImage", feed);
							}
						}
						if (!string.IsNullOrEmpty (feed.imageLocalFilePathPortrait)) {
							if (File.Exists (feed.imageLocalFilePathPortrait)) {
								Debug.Log ("GameEngineNewsfeed: Loading cached portrait image from " + feed.imageLocalFilePathPortrait);
								byte[] bytes = File.ReadAllBytes (feed.imageLocalFilePathPortrait);
								feed.imageTexturePortrait = new Texture2D (4, 4);
								feed.imageTexturePortrait.LoadImage (bytes);
							} else {
								imageIsDownloadingPortrait = true;
								StartCoroutine ("DownloadPortraitNewsfeedImage", feed);
							}
						}
					}
				}

			}
		}
        Debug.Log("haha--GameEngineNewFeed显示外链4");
    }

	private static string NewsfeedFilePath(string folder, string fileName) {
		string basePath = Path.GetFullPath (folder).TrimEnd (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string fullPath = Path.GetFullPath (Path.Combine (folder, fileName));
		if (!fullPath.StartsWith (basePath, StringComparison.Ordinal)) {
			Debug.Log ("GameEngineNewsfeed: Ignoring image file name outside the newsfeed folder " + fileName);
			return null;
		}
		return fullPath;
	}

	void ShowNewsfeed(GameEngineNewsfeedFeed feed) {
		isShowing = true;
		GameObject newsfeedMenuObject = GameObject.Instantiate (gameEngineNewsFeedMenuPrefab);
		gameEngineNewsFeedMenu = newsfeedMenuObject.GetComponent<GameEngineNewsfeedMenu> ();
		gameEngineNewsFeedMenu.feed = feed;
	}

	public void SetNextShowDate() {
		nextShowDate = System.DateTime.Now.AddSeconds(showEverySeconds);
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setDate("NewsfeedNextShownDate", nextShowDate);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
	}

	public void OnCloseNewsfeed() {
		SetNextShowDate ();
		isShowing = false;
    }

	public bool ShouldPace() {
		if (pacingFirstInterstitialAfterMinutes > 0 && System.DateTime.Compare (GameEngineSingleton<GameEngineStorage>.Instance.installDate.AddMinutes (pacingFirstInterstitialAfterMinutes), System.DateTime.Now) > 0) {
			return true;
		}
		return false;
	}

	public void OnShowNewsfeed(string location = null) {
		if (location == null) {
			location = GameEngine.Instance.location;
		}

		if (location == null) {
			return;
		}

		if (isShowing == true) {
			return;
		}

		if (feeds == null || feeds.Count == 0) {
			return;
		}

		GameEngineNewsfeedFeed feed = feeds[0] as GameEngineNewsfeedFeed;

		if (!feed.isEnabled) {
			return;
		}

		ScreenOrientation orientation = Screen.orientation;
		#if JUST_LANDSCAPE
		orientation = ScreenOrientation.LandscapeLeft;
		#endif
		#if JUST_PORTRAIT
		orientation = ScreenOrientation.Portrait;
		#endif

		if (orientation == ScreenOrientation.Unknown) {
			GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Newsfeed:Error:WrongOrientation");
			return;
		}
		if (orientation == ScreenOrientation.PortraitUpsideDown || Screen.orientation == ScreenOrientation.Portrait) {
			if (feed.imageTexturePortrait == null) {
				Debug.Log ("GameEngineNewsfeed: No newsfeed image for portrait orientation");
				if (!imageIsDownloadingPortrait) {
					GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent ("Newsfeed:Error:WrongOrientation");
				}
				return;
			}
		}
		if (orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight || Screen.orientation == ScreenOrientation.LandscapeLeft) {
			if (feed.imageTextureLandscape == null) {
				Debug.Log ("GameEngineNewsfeed: No newsfeed image for landscape orientation");
				if (!imageIsDownloadingLandscape) {
					GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent ("Newsfeed:Error:WrongOrientation");
				}
				return;
			}
		}

		if (ShouldPace ()) {
			return;
		}

		if(System.DateTime.Now > nextShowDate 
			&& !GameEngineMisc.CommaSeparatedStringMatches(hideLocations, location)
			&& !GameEngineMisc.CommaSeparatedStringMatches(hideLocations, "All")
			&& ( GameEngineMisc.CommaSeparatedStringMatches(showLocations, location) || GameEngineMisc.CommaSeparatedStringMatches(showLocations, "All")
    ) 	) {
			ShowNewsfeed(feed);
		}
	}
}
