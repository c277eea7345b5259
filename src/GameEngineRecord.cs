/*
 * Simulates screen recording in the editor, and only there. When running in the editor with
 * simulateEditor set, start and stop flip a recording flag and raise the static onRecordStarted
 * and onRecordStopped events, and pause and resume flip a pause flag. Outside that mode, start,
 * stop, pause and resume do nothing, and every bool query returns false.
 */
using System;

[PrefabAttribute]
public class GameEngineRecord : GameEngineSingleton<GameEngineRecord>
{
	public static System.Action onRecordStarted;

	public static System.Action onRecordStopped;

	private bool initialized;

	private bool readyForRecording;

	public bool simulateEditor;

	private bool simulateIsRecording;

	private bool simulateIsPause;

	public void Awake()
	{
	}

	/// <summary>
	/// Until the field becomes true, each call copies the argument into it. After that, a call with
	/// false only logs, and the field stays true.
	/// </summary>
	public void OnReadyForRecording(bool readyForRecording_)
	{
		if (!readyForRecording)
		{
			UnityEngine.Debug.Log("GameEngineRecord: Recording supported on this device");
			readyForRecording = readyForRecording_;
		}
		else if (!readyForRecording_)
		{
			UnityEngine.Debug.Log("GameEngineRecord: Recording NOT supported on this device");
		}
	}

	/// <summary>
	/// Returns true only in the editor simulation. On devices it returns false, whether or not they
	/// are Android TV.
	/// </summary>
	public bool IsRecordingSupported()
	{
		if (UnityEngine.Application.isEditor && simulateEditor)
		{
			return true;
		}
		if (GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
		{
			return false;
		}
		return false;
	}

	public void SetMetaData(string key, string value)
	{
	}

	public void StartRecording()
	{
		if (UnityEngine.Application.isEditor && simulateEditor)
		{
			simulateIsRecording = true;
			OnRecordingStarted();
		}
	}

	public void StopRecording()
	{
		if (UnityEngine.Application.isEditor && simulateEditor)
		{
			simulateIsRecording = false;
			OnRecordingStopped();
		}
	}

	public void PauseRecording()
	{
		if (UnityEngine.Application.isEditor && simulateEditor)
		{
			simulateIsPause = true;
		}
	}

	public void ResumeRecording()
	{
		if (UnityEngine.Application.isEditor && simulateEditor)
		{
			simulateIsPause = false;
		}
	}

	/// <summary>
	/// Both queries also require the editor simulation to be active, so turning simulateEditor off
	/// hides a flag that was left set.
	/// </summary>
	public bool IsRecording()
	{
		if (UnityEngine.Application.isEditor && simulateEditor && simulateIsRecording)
		{
			return true;
		}
		return false;
	}

	public bool IsPaused()
	{
		if (UnityEngine.Application.isEditor && simulateEditor && simulateIsPause)
		{
			return true;
		}
		return false;
	}

	public bool PlayLastRecording()
	{
		return false;
	}

	public bool ShowSharingDialog()
	{
		return false;
	}

	/// <summary>
	/// The events are static, so subscribers hear them from whichever instance raises them. The
	/// null check covers the case of no subscribers.
	/// </summary>
	private void OnRecordingStarted()
	{
		if (onRecordStarted != null)
		{
			onRecordStarted();
		}
	}

	private void OnRecordingStopped()
	{
		if (onRecordStopped != null)
		{
			onRecordStopped();
		}
	}
}
