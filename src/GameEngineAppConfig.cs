using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The remote app configuration (news feed settings and the like), a property list fetched from the
/// build's config bucket and cached; without a connection the cached one is used. Listeners hear
/// of it once per run, through appConfigDownloadedEvent.
/// </summary>
public class GameEngineAppConfig : GameEngineSingleton<GameEngineAppConfig>
{
	const string fileName = "appconfig_v1.plist";
	const string cacheKey = "APPCONFIG_CACHE_KEY";

	public delegate void AppConfigDownloadedDelegate();

	public static event AppConfigDownloadedDelegate appConfigDownloadedEvent;

	public GameEnginePropertyList appConfig;

	void Awake()
	{
		appConfig = new GameEnginePropertyList();
		if (!appConfig.LoadFromFile(GameEngineStorage.GetAbsoluteExistingStoragePath(fileName), cacheKey))
		{
			appConfig = null;
		}
		StartCoroutine(DownloadAppConfig());
	}

	IEnumerator DownloadAppConfig()
	{
		// The timestamp makes each request unique so no cache answers with an old file.
		TimeSpan t = DateTime.Now - new DateTime(1970, 1, 1);
		WWW www = new WWW("https://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/" + fileName + "?nocache=" + t.TotalSeconds);
		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{
			GameEnginePropertyList downloaded = new GameEnginePropertyList();
			if (downloaded.LoadFromString(www.text))
			{
				appConfig = downloaded;
				appConfig.SaveToFile(GameEngineStorage.GetAbsoluteStoragePath(fileName), cacheKey);
			}
		}
		else
		{
			Debug.Log("AppConfig: Failed to download app config, " + www.error);
		}

		if (appConfig != null && appConfigDownloadedEvent != null)
		{
			appConfigDownloadedEvent();
		}
	}
}
