// Stand-in for the Unity engine: MonoBehaviour (coroutines, Invoke), Coroutine and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of the game's scripts; its messages (Awake, Update, ...) are called by name by EngineHost.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, isOn;

		public static void print(object message) => Debug.Log(message);

		/// <summary>Runs the routine at once up to its first yield, then each frame as its yields say.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = EngineHost.FindMethod(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return EngineHost.StartRoutine(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null));
		}
		public void StopAllCoroutines() => EngineHost.coroutines.ForEach(c => { if (ReferenceEquals(c.owner, this)) c.done = true; });

		/// <summary>Calls the method by name after time seconds (scaled time).</summary>
		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			EngineHost.invokes.Add(new EngineHost.Invoker { owner = this, name = methodName, at = Time.time + time, rate = repeatRate });
		public void CancelInvoke() => EngineHost.invokes.ForEach(i => { if (ReferenceEquals(i.owner, this)) i.owner = null; });
		public void CancelInvoke(string methodName) => EngineHost.invokes.ForEach(i => { if (ReferenceEquals(i.owner, this) && i.name == methodName) i.owner = null; });
		public bool IsInvoking(string methodName) => EngineHost.invokes.Exists(i => ReferenceEquals(i.owner, this) && i.name == methodName);
	}

	/// <summary>Base of what a coroutine can yield.</summary>
	public class YieldInstruction { }

	/// <summary>A running coroutine: a stack of nested enumerators and what the top one waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}

	/// <summary>Waits the given seconds of scaled time.</summary>
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>A yield that waits while keepWaiting is true (checked once a frame).</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	/// <summary>Waits the given seconds of unscaled time.</summary>
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float until = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
				bool wait = Time.realtimeSinceStartup < until;
				if (!wait) until = -1f;
				return wait;
			}
		}
	}

	/// <summary>An operation that finishes later (scene loads, unloads, web requests).</summary>
	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone => true;
	}
}
