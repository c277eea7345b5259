// Stand-in for the Unity engine: audio (clips, sources, listener) as state only; nothing is heard.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Length in seconds (set by the host; 1 s by default).</summary>
		public float length = 1f;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	/// <summary>Plays a clip in unscaled time: isPlaying turns false once the clip's length has passed (never while looping).</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, mute;
		[NonSerialized] bool playing, paused;
		[NonSerialized] float start, pausedAt, oneShotEnd;

		float Now => Time.unscaledTime;
		public bool isPlaying => !paused && (playing && (loop || Now < start + (clip == null ? 0f : clip.length)) || Now < oneShotEnd);

		public void Play() => PlayDelayed(0f);
		public void PlayDelayed(float delay) { playing = true; paused = false; start = Now + delay; }
		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c != null) oneShotEnd = Mathf.Max(oneShotEnd, Now + c.length); }
		public void Stop() { playing = paused = false; oneShotEnd = 0f; }
		public void Pause() { if (playing && !paused) { paused = true; pausedAt = Now; } }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
	}
}
