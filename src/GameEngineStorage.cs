using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's local settings and progress in one property list under the persistent data path,
/// with the install date and the time played in all and in this session.
/// </summary>
public class GameEngineStorage : GameEngineSingleton<GameEngineStorage>
{
	const string storageFileName = "storage.plist";
	const string storageKey = "GameEngineStorage";

	public GameEnginePropertyList plist;
	[HideInInspector] public DateTime installDate;
	[HideInInspector] public int playedSeconds;
	[HideInInspector] public int playedSecondsSession;

	float playedTime;
	float playedTimeSession;

	void Awake()
	{
		plist = new GameEnginePropertyList();
		if (!plist.LoadFromFile(GetAbsoluteExistingStoragePath(storageFileName), storageKey))
		{
			plist = new GameEnginePropertyList();
		}
		playedTime = plist.getInt("PlayedSeconds", 0);
		playedSeconds = (int)playedTime;
		installDate = plist.getDate("InstallDate", DateTime.MinValue);
		if (installDate == DateTime.MinValue)
		{
			installDate = DateTime.Now;
			plist.setDate("InstallDate", installDate);
			Save();
		}
	}

	void Update()
	{
		playedTime += Time.unscaledDeltaTime;
		playedTimeSession += Time.unscaledDeltaTime;
		playedSeconds = (int)playedTime;
		playedSecondsSession = (int)playedTimeSession;
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			Save();
		}
	}

	void OnApplicationQuit()
	{
		Save();
	}

	public void Save()
	{
		plist.setInt("PlayedSeconds", playedSeconds);
		plist.SaveToFile(GetAbsoluteStoragePath(storageFileName), storageKey);
	}

	public static string GetAbsoluteStoragePath(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	/// <summary>
	/// The same path, or null when no such file has been stored yet.
	/// </summary>
	public static string GetAbsoluteExistingStoragePath(string fileName)
	{
		string path = GetAbsoluteStoragePath(fileName);
		return File.Exists(path) ? path : null;
	}
}
