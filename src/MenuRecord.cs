/*
 * Replay viewer over a Recorder's captured frames, with optional video recording of the playback.
 * Opening subscribes UpdateButtonState to the record start and stop events, normalizes playback,
 * sizes the position slider to the frame count and labels the start and end times. Closing
 * unsubscribes and restores the HUD buttons and main camera. While autoplayBack is set and
 * playback mode is active, Update adds up elapsed time and steps frames to match each frame's
 * recorded delay; LateUpdate then applies the current frame, interpolated or not.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuRecord : Menu
{
	public Button					buttonClose;
	public Button					buttonPlayPause;
	public Button					buttonPrev;
	public Button					buttonNext;
	public Button					buttonRewind;
	public Button					buttonRecord;
	public Sprite					imageRecordOn;
	public Sprite					imageRecordOff;
	public Sprite					imagePause;
	public Sprite					imagePlay;

	public HUD						hud;
	public Recorder					recorder;
	public bool						autoplayBack;
	public Game						game;
	
	public Slider					sliderPosition;
	/// <summary>
	/// Seconds accumulated since the last frame step; reset to 0 by every seek, step and start.
	/// </summary>
	public float					playbackTime;
	public Text						labelTimeStart;
	public Text						labelTimeEnd;
	public GameObject				controls;
	
	public override void OnMenuOpen()
	{
		base.OnMenuOpen();

		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonPlayPause.gameObject;

		// These subscriptions are removed in OnMenuClose, and the two must stay paired or the
		// handler fires several times per event.
		GameEngineRecord.onRecordStarted += UpdateButtonState;
		GameEngineRecord.onRecordStopped += UpdateButtonState;
		
		game = Global.global.game;
		hud = Global.global.hud;
		
		UpdateButtonState();
		
		recorder.PlaybackNormalize();
		
		sliderPosition.maxValue = (float)( recorder.PlaybackSize() );
		
		float time = recorder.PlaybackGameTime( 0 );
		// For example, time 3725 gives 3725 / 3600 = 1 and (3725 % 3600) / 60 = 2, which displays
		// as "1:02".
		int hour = (int)( time ) / 3600;
		int minute = (int)( time % 3600 ) / 60;
		labelTimeStart.text = string.Format( "{0}:{1:00}", hour, minute );;
		
		time = recorder.PlaybackGameTime( recorder.PlaybackSize() );
		hour = (int)( time ) / 3600;
		minute = (int)( time % 3600 ) / 60;
		labelTimeEnd.text = string.Format( "{0}:{1:00}", hour, minute );

		// Playback is moved back to the first frame only when the controls panel is showing.
		if( controls.activeSelf )
		{
			PlaybackSeek( 0.0F );
		}

		game.joypad.UpdateControls();

        Debug.Log("devlog--打开记录页面后将暂停按钮打开");

        // While the replay is open, the pause button is shown and the record button is hidden;
        // OnMenuClose shows both again.
        hud.buttonPause.gameObject.SetActive(true);
        hud.buttonRecord.gameObject.SetActive(false);
    }
	
	public override void OnMenuClose()
	{
        hud.buttonPause.gameObject.SetActive(true);
        hud.buttonRecord.gameObject.SetActive(true);

        game.mainCamera.gameObject.SetActive( true );
		
		GameEngineRecord.onRecordStarted -= UpdateButtonState;
		GameEngineRecord.onRecordStopped -= UpdateButtonState;
		
		recorder.PlaybackStopAllAudioClips();
		
		base.OnMenuClose();

		game.joypad.UpdateControls();
	}
	
    public void OnPlayback( bool playback )
	{
		if( playback )
		{
			// Entering playback rewinds to the start. Leaving stops autoplay and any recording
			// before the game exits playback.
			game.OnPlayback( true );
			recorder.PlaybackRewind();
		}
		else
		{
			PlaybackStop();
			GameEngineSingleton<GameEngineRecord>.Instance.StopRecording();
			game.OnPlayback( false );
		}
	}
	
	public void PlaybackPrev()
	{
		playbackTime = 0.0F;
		recorder.PlaybackPrev();
	}

	public void PlaybackNext()
	{
		playbackTime = 0.0F;
		recorder.PlaybackNext( false );
	}
	
	public void PlaybackSeek( float value )
	{
		playbackTime = 0.0F;
		recorder.PlaybackStopAllAudioClips();
		// The value parameter gives the target frame.
		recorder.PlaybackSeek( (int)value );
		UpdatePlaybackTime();
	}

	public void PlaybackLastSeconds( float seconds, bool slowMo )
	{
		playbackTime = 0.0F;
		recorder.PlaybackNormalize();
		// A slowMo of 1 makes Update advance playback at half speed.
		recorder.slowMo = slowMo ? 1 : 0;
		recorder.PlaybackStopAllAudioClips();
		recorder.PlaybackLastSeconds( seconds );
		UpdatePlaybackTime();
	}

	public void PlaybackStart()
	{
		autoplayBack = true;
		playbackTime = 0.0F;
		UpdateButtonState();
	}
	
	public void PlaybackStop()
	{
		autoplayBack = false;
		UpdateButtonState();
	}
	
	public void Play()
	{
		// While a recording is running, this button pauses or resumes the recording together with
		// the playback.
		if( GameEngineSingleton<GameEngineRecord>.Instance.IsRecording() )
		{
			if( GameEngineSingleton<GameEngineRecord>.Instance.IsPaused() )
			{
				GameEngineSingleton<GameEngineRecord>.Instance.ResumeRecording();
				PlaybackStart();
			}
			else
			{
				GameEngineSingleton<GameEngineRecord>.Instance.PauseRecording();
				PlaybackStop();
			}
		}
		else
		{
			if( autoplayBack )
			{
				PlaybackStop();
			}
			else
			{
				PlaybackStart();
			}
		}

		UpdateButtonState();
	}
	
	public void PlayRewind()
	{
		recorder.PlaybackRewind();
		PlaybackStart();
		UpdateButtonState();
	}

	public void UpdatePlaybackTime()
	{
		float time = recorder.PlaybackGameTime();
		int hour = (int)( time ) / 3600;
		int minute = (int)( time % 3600 ) / 60;
	}
	
	public override void Update() 
	{
		base.Update();

		if( autoplayBack && Game.playbackModeActive )
		{
			// In slow motion, only half of each frame's delta is counted, which doubles the real
			// time between replay frames.
			playbackTime += recorder.slowMo == 0 ? Time.deltaTime : Time.deltaTime * 0.5F;
			
			float frameTime;
			// A true result ends autoplay: an active recording is finished through Record, which
			// also plays it back; otherwise playback just stops.
			if( recorder.PlaybackGetDelayOfFrame( out frameTime ) )
			{
				if( GameEngineSingleton<GameEngineRecord>.Instance.IsRecording() )
				{
					Record();
				}
				else
				{
					PlaybackStop();
				}
				
				return;
			}

			float delayPerFrame = 1.0F / 60.0F;

			// Whole 60 Hz ticks still left before the next frame is due. The cast truncates toward
			// zero, so any remaining gap under 1/60 s gives 0 and the frame plays now.
			int numberOfFramesToPlay = (int)( ( frameTime - playbackTime ) / delayPerFrame );
			if( numberOfFramesToPlay > 0 )
			{
				return;
			}

			// Catch-up loop. For example, frameTime 0.02 with playbackTime 0.06 gives -2.4,
			// truncated to -2, so frames are stepped for -2, -1 and 0, three in all.
			while( numberOfFramesToPlay <= 0 )
			{
				if( recorder.PlaybackNext( true ) )
				{
					if( GameEngineSingleton<GameEngineRecord>.Instance.IsRecording() )
					{
						Record();
					}
					else
					{
						PlaybackStop();
					}
					
					return;
				}

				numberOfFramesToPlay ++;
			}
			
			playbackTime = 0.0F;
			UpdatePlaybackTime();
		}
		
		// Listener 0 is switched off while the slider is moved to match playback, so the change is
		// not treated as a user seek.
		sliderPosition.onValueChanged.SetPersistentListenerState( 0, UnityEngine.Events.UnityEventCallState.Off );
		sliderPosition.value = (float)( recorder.PlaybackPosition() );
		sliderPosition.onValueChanged.SetPersistentListenerState( 0, UnityEngine.Events.UnityEventCallState.RuntimeOnly );
	}
	
	public void LateUpdate()
	{
		if( Game.playbackModeActive )
		{
			if( recorder.lastFrameInterpolated )
			{
				recorder.InterpolateCurrentFrame();
			}
			else
			{
				recorder.PlaybackCurrentFrame();
			}
		}
	}
	
	public void UpdateButtonState()
	{
		if( GameEngineSingleton<GameEngineRecord>.Instance.IsRecording() )
		{
			buttonPlayPause.interactable = false;
			buttonPrev.interactable = false;
			buttonNext.interactable = false;
			buttonRewind.interactable = false;
			buttonRecord.image.sprite = imageRecordOn;
		}
		else
		{
			buttonPlayPause.interactable = true;
			buttonPrev.interactable = true;
			buttonNext.interactable = true;
			buttonRewind.interactable = true;
			buttonRecord.image.sprite = imageRecordOff;
			
			if( !GameEngineSingleton<GameEngineRecord>.Instance.IsRecordingSupported() )
			{
				buttonRecord.interactable = false;
			}
			else
			{
				buttonRecord.interactable = true;
			}
		}
		
		if( autoplayBack )
		{
			buttonPlayPause.image.sprite = imagePause;
		}
		else
		{
			buttonPlayPause.image.sprite = imagePlay;
		}
	}
	
	public void Record()
	{
		if( GameEngineSingleton<GameEngineRecord>.Instance.IsRecording() )
		{
			PlaybackStop();
			GameEngineSingleton<GameEngineRecord>.Instance.StopRecording();
			GameEngineSingleton<GameEngineRecord>.Instance.PlayLastRecording();
		}
		else
		{
			float frameTime;
			// If playback already sits at its end, recording restarts from the first frame;
			// otherwise it starts from the current one.
			if( recorder.PlaybackGetDelayOfFrame( out frameTime ) )
			{
				PlayRewind();
			}
			else
			{
				PlaybackStart();
			}

			GameEngineSingleton<GameEngineRecord>.Instance.StartRecording();
		}

		UpdateButtonState();
	}
	
	public void OnCameraSelected( string camera )
	{
	}
	
	public void OnCloseClicked()
	{
		recorder.slowMo = 0;
		hud.OnRecordClicked();
	}
}
