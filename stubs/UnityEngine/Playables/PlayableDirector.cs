// Stand-in for the Unity engine: PlayableDirector (a timeline that plays for its duration in game time; nothing is animated).
using System;

namespace UnityEngine.Playables
{
	public enum PlayState { Paused, Playing }

	public class PlayableDirector : Behaviour
	{
		/// <summary>Length of the timeline in seconds (set by the host).</summary>
		public double duration;
		[NonSerialized] bool playing;
		[NonSerialized] double start;

		public PlayState state => playing && Time.time - start < duration ? PlayState.Playing : PlayState.Paused;
		/// <summary>Plays from the start unless already playing.</summary>
		public void Play()
		{
			if (state == PlayState.Playing) return;
			playing = true;
			start = Time.time;
		}
		public void Stop() { playing = false; }
	}
}
