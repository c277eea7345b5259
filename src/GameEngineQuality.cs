using UnityEngine;

/// <summary>
/// The graphics quality the player chose in the options, kept in storage and applied to the
/// engine's shadow settings.
/// </summary>
public class GameEngineQuality : GameEngineSingleton<GameEngineQuality>
{
	public enum QualityLevel
	{
		Low,
		Medium,
		High
	}

	QualityLevel qualityLevel = QualityLevel.Medium;

	void Awake()
	{
		qualityLevel = (QualityLevel)Mathf.Clamp(GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("QualityLevel", (int)QualityLevel.Medium), 0, 2);
		Apply();
	}

	public QualityLevel GetQualityLevelEnum()
	{
		return qualityLevel;
	}

	public void SetQualityLevel(int level)
	{
		qualityLevel = (QualityLevel)Mathf.Clamp(level, 0, 2);
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt("QualityLevel", (int)qualityLevel);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		Apply();
	}

	void Apply()
	{
		QualitySettings.shadows = qualityLevel == QualityLevel.Low ? ShadowQuality.Disable : ShadowQuality.All;
		QualitySettings.shadowResolution = (ShadowResolution)qualityLevel;
	}
}
