using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the match each frame into a ring of the last maxFrames frames (poses of the added
/// transforms, game time, frame time and the sounds played) and plays it back for MenuRecord:
/// seek, rewind, step, the last seconds, and slow motion through interpolated in-between frames.
/// </summary>
public class Recorder : MonoBehaviour
{
	private struct RecordedAudio
	{
		public int frame;
		public AudioClip clip;
		public float volume;
	}

	public Game game;

	/// <summary>
	/// The number of interpolated frames played between two recorded ones; 0 is normal speed.
	/// </summary>
	public int slowMo;

	public bool lastFrameInterpolated;

	public int maxFrames = 900;

	private List<RecordObject> objects = new List<RecordObject>();
	private float[] gameTimes;
	private float[] frameTimes;
	private List<RecordedAudio> audioClips = new List<RecordedAudio>();
	private List<AudioSource> audioSources = new List<AudioSource>();

	// Frames are counted from the start of the match; frame n is kept in slot n % maxFrames.
	private int framesRecorded;

	// The frames played back are fixed by PlaybackNormalize; position counts from its first one.
	private int playbackFirst;
	private int playbackCount;
	private int position;
	private int interpolationStep;

	private void Awake()
	{
		gameTimes = new float[maxFrames];
		frameTimes = new float[maxFrames];
	}

	/// <summary>
	/// Game.Recording decides whether this frame is recorded; it runs after the frame's moves.
	/// </summary>
	private void LateUpdate()
	{
		if (game != null)
		{
			game.Recording();
		}
	}

	public void AddObject(Transform transform, RecordObject.RecordFlags flags = RecordObject.RecordFlags.RecordPosition | RecordObject.RecordFlags.RecordRotation)
	{
		objects.Add(new RecordObject(transform, flags, maxFrames));
	}

	/// <summary>
	/// The clip sounds in playback when the frame being recorded now, plus delayFrames, is played.
	/// </summary>
	public void RecordAudioClip(AudioClip clip, float volume, int delayFrames = 0)
	{
		RecordedAudio audio;
		audio.frame = framesRecorded + delayFrames;
		audio.clip = clip;
		audio.volume = volume;
		audioClips.Add(audio);
	}

	public void Record(float gameTime, float dt)
	{
		int slot = framesRecorded % maxFrames;
		gameTimes[slot] = gameTime;
		frameTimes[slot] = dt;
		foreach (RecordObject o in objects)
		{
			o.Record(slot);
		}
	}

	/// <summary>
	/// Closes the frame just recorded; sounds of frames that left the ring are dropped.
	/// </summary>
	public void RecordNextFrame()
	{
		framesRecorded++;
		while (audioClips.Count > 0 && audioClips[0].frame < framesRecorded - maxFrames)
		{
			audioClips.RemoveAt(0);
		}
	}

	public void SaveObjects()
	{
		foreach (RecordObject o in objects)
		{
			o.Save();
		}
	}

	public void RestoreObjects()
	{
		foreach (RecordObject o in objects)
		{
			o.Restore();
		}
	}

	/// <summary>
	/// Takes the frames now in the ring as the playback range, oldest first, and keeps the
	/// position inside it.
	/// </summary>
	public void PlaybackNormalize()
	{
		playbackCount = Mathf.Min(framesRecorded, maxFrames);
		playbackFirst = framesRecorded - playbackCount;
		PlaybackSeek(position);
	}

	/// <summary>
	/// The index of the last frame.
	/// </summary>
	public int PlaybackSize()
	{
		return Mathf.Max(0, playbackCount - 1);
	}

	public int PlaybackPosition()
	{
		return position;
	}

	public float PlaybackGameTime()
	{
		return PlaybackGameTime(position);
	}

	public float PlaybackGameTime(int frame)
	{
		return playbackCount == 0 ? 0f : gameTimes[Slot(Mathf.Clamp(frame, 0, playbackCount - 1))];
	}

	public void PlaybackSeek(int frame)
	{
		position = Mathf.Clamp(frame, 0, PlaybackSize());
		interpolationStep = 0;
		lastFrameInterpolated = false;
	}

	public void PlaybackRewind()
	{
		PlaybackSeek(0);
	}

	public void PlaybackPrev()
	{
		PlaybackSeek(position - 1);
	}

	/// <summary>
	/// Goes back from the last frame until the frames passed add up to seconds.
	/// </summary>
	public void PlaybackLastSeconds(float seconds)
	{
		int frame = PlaybackSize();
		float time = 0f;
		while (frame > 0 && time < seconds)
		{
			time += frameTimes[Slot(frame)];
			frame--;
		}
		PlaybackSeek(frame);
	}

	/// <summary>
	/// One step forward; playing (rather than stepping by hand) passes through the slow-motion
	/// in-between frames and sounds the next frame's clips. True when the end was already reached.
	/// </summary>
	public bool PlaybackNext(bool playing)
	{
		if (position >= PlaybackSize())
		{
			return true;
		}
		if (playing && interpolationStep < slowMo)
		{
			interpolationStep++;
			lastFrameInterpolated = true;
			return false;
		}
		interpolationStep = 0;
		lastFrameInterpolated = false;
		position++;
		if (playing)
		{
			PlayAudioOfFrame(playbackFirst + position);
		}
		return false;
	}

	/// <summary>
	/// The time the next frame took when recorded; true when there is no next frame.
	/// </summary>
	public bool PlaybackGetDelayOfFrame(out float frameTime)
	{
		if (position >= PlaybackSize())
		{
			frameTime = 0f;
			return true;
		}
		frameTime = frameTimes[Slot(position + 1)];
		return false;
	}

	public void PlaybackCurrentFrame()
	{
		PlayFrame(0f);
	}

	public void InterpolateCurrentFrame()
	{
		PlayFrame((float)interpolationStep / (slowMo + 1));
	}

	public void PlaybackStopAllAudioClips()
	{
		foreach (AudioSource source in audioSources)
		{
			source.Stop();
		}
	}

	private int Slot(int frame)
	{
		return (playbackFirst + frame) % maxFrames;
	}

	private void PlayFrame(float t)
	{
		if (playbackCount == 0)
		{
			return;
		}
		int from = Slot(position);
		int to = Slot(Mathf.Min(position + 1, PlaybackSize()));
		foreach (RecordObject o in objects)
		{
			o.Play(from, to, t);
		}
	}

	private void PlayAudioOfFrame(int frame)
	{
		foreach (RecordedAudio audio in audioClips)
		{
			if (audio.frame == frame)
			{
				AudioSource source = audioSources.Find(s => !s.isPlaying);
				if (source == null)
				{
					source = gameObject.AddComponent<AudioSource>();
					audioSources.Add(source);
				}
				source.clip = audio.clip;
				source.volume = audio.volume;
				source.Play();
			}
		}
	}
}
