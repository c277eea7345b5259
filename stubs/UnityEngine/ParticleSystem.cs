// Stand-in for the Unity engine: ParticleSystem as state only (playing, paused, emitting).
using System;

namespace UnityEngine
{
	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

	/// <summary>
	/// This stub simulates no particles, so Play, Pause and Stop only set the flags these
	/// properties read, while Unity emits and simulates particles over time.
	/// </summary>
	public class ParticleSystem : Component
	{
		[NonSerialized] bool playing, paused;
		public bool enableEmission = true;
		public bool isPlaying => playing && !paused;
		public bool isPaused => paused;
		public bool isEmitting => isPlaying && enableEmission;

		public void Play() => Play(true);
		public void Play(bool withChildren) { playing = true; paused = false; foreach (var c in Children(withChildren)) c.Play(false); }
		public void Pause() => Pause(true);
		public void Pause(bool withChildren) { if (playing) paused = true; foreach (var c in Children(withChildren)) c.Pause(false); }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
		{
			playing = paused = false;
			foreach (var c in Children(withChildren)) c.Stop(false, stopBehavior);
		}

		ParticleSystem[] Children(bool withChildren) => withChildren ? Array.FindAll(GetComponentsInChildren<ParticleSystem>(true), p => p != this) : new ParticleSystem[0];
	}
}
