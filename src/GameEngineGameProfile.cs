/*
 * Abstract singleton base that gives every profile subclass, which names itself as T,
 * inspector-set build and analytics flags.
 */
using UnityEngine;

public abstract class GameEngineGameProfile<T> : GameEngineSingleton<T> where T : GameEngineGameProfile<T>
{
	[Header("Build")]
	public bool isDebugBuild;
	public bool presentationMode;
	public bool simulateOfflineMode;

	[Header("Analytics")]
	public bool disableAnalytics;
	public bool debugAnalytics;
	public bool sendAnalyticsInEditorMode;
}
