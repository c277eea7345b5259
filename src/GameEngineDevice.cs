using UnityEngine;

/// <summary>
/// The platform the game runs on, and whether the Android device is a TV (no touch, remote
/// control only).
/// </summary>
public class GameEngineDevice : GameEngineSingleton<GameEngineDevice>
{
	public enum Platform
	{
		Android,
		iOS
	}

	// Android's Configuration.UI_MODE_TYPE_TELEVISION.
	const int uiModeTypeTelevision = 4;

	public Platform platform = Platform.Android;

	bool androidTVChecked;
	bool androidTV;

	public string platformReadableName
	{
		get
		{
			return platform == Platform.iOS ? "iOS" : "Android";
		}
	}

	public bool IsAndroidTV()
	{
		if (platform != Platform.Android || Application.isEditor)
		{
			return false;
		}
		if (!androidTVChecked)
		{
			androidTVChecked = true;
			AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject uiModeManager = activity != null ? activity.Call<AndroidJavaObject>("getSystemService", "uimode") : null;
			androidTV = uiModeManager != null && uiModeManager.Call<int>("getCurrentModeType") == uiModeTypeTelevision;
		}
		return androidTV;
	}
}
