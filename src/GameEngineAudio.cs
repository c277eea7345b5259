using UnityEngine;

/// <summary>
/// Menu music and sound effects. Muting is kept in storage and silences both sources.
/// </summary>
[Prefab]
public class GameEngineAudio : GameEngineSingleton<GameEngineAudio>
{
	public AudioSource audioSourceBackground;
	public AudioSource audioSourceEffects;
	public AudioClip audioClipClick;
	public AudioClip audioClipClickBack;
	[HideInInspector] public AudioListener audioListener;

	bool _muteAllAudio;

	public bool muteAllAudio
	{
		get
		{
			return _muteAllAudio;
		}
		set
		{
			_muteAllAudio = value;
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("MuteAllAudio", value);
			GameEngineSingleton<GameEngineStorage>.Instance.Save();
			ApplyMute();
		}
	}

	void Awake()
	{
		if (audioSourceBackground == null)
		{
			audioSourceBackground = gameObject.AddComponent<AudioSource>();
			audioSourceBackground.loop = true;
		}
		if (audioSourceEffects == null)
		{
			audioSourceEffects = gameObject.AddComponent<AudioSource>();
		}
		_muteAllAudio = GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("MuteAllAudio", false);
		ApplyMute();
	}

	void ApplyMute()
	{
		audioSourceBackground.mute = _muteAllAudio;
		audioSourceEffects.mute = _muteAllAudio;
	}

	public void PlayBackgroundMusic()
	{
		if (_muteAllAudio || audioSourceBackground.clip == null || audioSourceBackground.isPlaying)
		{
			return;
		}
		audioSourceBackground.Play();
	}

	public void StopBackgroundMusic()
	{
		audioSourceBackground.Stop();
	}

	/// <summary>
	/// The button sound; back buttons have their own when one is set.
	/// </summary>
	public void Click(bool back = false)
	{
		PlayOneShot(back && audioClipClickBack != null ? audioClipClickBack : audioClipClick);
	}

	/// <summary>
	/// interrupt stops the effects still playing first, so the same sound can't pile up.
	/// </summary>
	public void PlayOneShot(AudioClip clip, bool interrupt = false, float volume = 1f)
	{
		if (clip == null || _muteAllAudio)
		{
			return;
		}
		if (interrupt)
		{
			audioSourceEffects.Stop();
		}
		audioSourceEffects.PlayOneShot(clip, volume);
	}
}
