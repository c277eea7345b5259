// Stand-in for the Unity engine: the frame loop and the registry of live objects (host API for the console start and tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>Runs frames: Start, fixed steps, Update, Invoke, coroutines, animators, LateUpdate, destroys, OnGUI, scene loads.</summary>
	public static class EngineHost
	{
		/// <summary>Length of one frame in unscaled seconds.</summary>
		public static float frameStep = 1f / 60f;
		/// <summary>Exceptions thrown by the game's messages, coroutines and invokes (logged, as the engine does).</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();

		internal sealed class Invoker { public MonoBehaviour owner; public string name; public float at, rate; }
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invoker> invokes = new List<Invoker>();
		internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		internal static int suspend;
		static float fixedAccum;
		const int FixedPhase = 0, UpdatePhase = 1, EndPhase = 2;

		/// <summary>One frame.</summary>
		public static void Frame()
		{
			float dt = frameStep;
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.unscaledTime += dt;
			// Advances by the frame step in this stub, so it matches unscaledTime, while Unity
			// reads the real clock for realtimeSinceStartup.
			Time.realtimeSinceStartup += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			RunStarts();
			fixedAccum += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			// The number of fixed steps per frame has no upper limit in this stub, while Unity
			// caps the time the fixed loop may catch up through Time.maximumDeltaTime.
			while (fixedAccum >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedAccum -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.EngineStep(Time.fixedDeltaTime);
				RunCoroutines(FixedPhase);
			}
			Time.deltaTime = frameDelta;
			RunStarts();
			Broadcast("Update");
			RunInvokes();
			RunCoroutines(UpdatePhase);
			Animator.EngineStepAll(Time.deltaTime);
			Broadcast("LateUpdate");
			// Coroutines waiting on WaitForEndOfFrame resume here, before OnGUI, while Unity
			// resumes them after OnGUI and rendering.
			RunCoroutines(EndPhase);
			RunDestroys();
			GUI.BeginPass();
			// OnGUI is sent once per frame in this stub, while Unity may call it several times in
			// a frame, once for each GUI event such as layout and repaint.
			Broadcast("OnGUI");
			GUI.EndPass();
			SceneManager.ProcessLoad();
			Input.EndFrame();
		}

		/// <summary>Frames for the given seconds of unscaled time.</summary>
		public static void RunSeconds(float seconds)
		{
			for (int i = (int)Math.Ceiling(seconds / frameStep - 1e-4); i > 0; i--) Frame();
		}

		/// <summary>Destroys every object, clears timers, resources, input and the active scene, resets Time (for tests; scene builders and sceneLoaded handlers stay).</summary>
		public static void Reset()
		{
			suspend = 0;
			foreach (var go in objects.ToArray()) if (go.transform.par == null) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); exceptions.Clear();
			fixedAccum = 0f;
			Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = Time.timeSinceLevelLoad = Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0; Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
			SceneManager.ResetState();
			Resources.registry.Clear();
			PlayerPrefs.Reload();
			Input.ResetState();
			Application.ResetState();
		}

		/// <summary>Marks a GameObject as a prefab (an asset): never active in the scene, kept across scene loads, only copied by Instantiate.</summary>
		public static GameObject MakePrefab(GameObject go) { go.prefab = true; return go; }

		/// <summary>Sends OnApplicationPause(paused) to every active script.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (var b in behaviours.ToArray()) if (b.isOn) Call(b, "OnApplicationPause", paused);
		}

		static void RunStarts()
		{
			foreach (var b in behaviours.ToArray())
				if (b.isOn && !b.started) { b.started = true; Call(b, "Start", null); }
		}

		static void Broadcast(string message)
		{
			foreach (var b in behaviours.ToArray())
				if (b.isOn && b.started) Call(b, message, null);
		}

		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (i.owner is null || i.owner.destroyed || Time.time < i.at) continue;
				var b = i.owner;
				if (i.rate > 0f) i.at += i.rate; else i.owner = null;
				if (!Call(b, i.name, null)) Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + i.name + " couldn't be called.");
			}
			invokes.RemoveAll(i => i.owner is null || i.owner.destroyed);
		}

		// --- activation ---

		/// <summary>Awake (first time) and OnEnable for the scripts of an object and its subtree that are now active.</summary>
		internal static void Activate(GameObject go, Component only = null)
		{
			if (suspend > 0 || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour b) || b.destroyed || (only != null && c != only)) continue;
				if (!b.awoken) { b.awoken = true; Call(b, "Awake", null); }
				if (b.en && !b.isOn && !b.destroyed && go.activeInHierarchy) { b.isOn = true; Call(b, "OnEnable", null); }
			}
			if (only == null) foreach (var t in go.transform.children.ToArray()) Activate(t.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour b)
				{
					b.StopAllCoroutines();
					if (b.isOn) { b.isOn = false; Call(b, "OnDisable", null); }
				}
			foreach (var t in go.transform.children.ToArray()) if (t.go.isActive) Deactivate(t.gameObject);
		}

		internal static void ActivityChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (!was && now) Activate(go);
			else if (was && !now) Deactivate(go);
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (b.en && !b.isOn && b.awoken && b.go.activeInHierarchy) { b.isOn = true; Call(b, "OnEnable", null); }
			else if (!b.en && b.isOn) { b.isOn = false; Call(b, "OnDisable", null); }
		}

		/// <summary>Activates every root object (after a scene was built).</summary>
		internal static void ActivateAll()
		{
			foreach (var go in objects.ToArray()) if (go.transform.par == null && !go.destroyed) Activate(go);
		}

		// --- destruction ---

		static void RunDestroys()
		{
			while (true)
			{
				int i = destroyQueue.FindIndex(e => e.at <= Time.time + 1e-6f);
				if (i < 0) break;
				var o = destroyQueue[i].obj;
				destroyQueue.RemoveAt(i);
				DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				var all = new List<GameObject>();
				Collect(go, all);
				foreach (var g in all) foreach (var c in g.components.ToArray()) if (c is MonoBehaviour b) Finish(b);
				go.transform.SetParentRaw(null);
				foreach (var g in all)
				{
					foreach (var c in g.components) c.destroyed = true;
					g.destroyed = true;
				}
				objects.RemoveAll(g => g.destroyed);
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour b)
				{
					b.StopAllCoroutines();
					if (b.isOn) { b.isOn = false; Call(b, "OnDisable", null); }
					Finish(b);
				}
				c.go.components.RemoveAll(x => ReferenceEquals(x, c));
				c.destroyed = true;
			}
			else if (!(o is Transform)) o.destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (var t in go.transform.children) Collect(t.gameObject, all);
		}

		static void Finish(MonoBehaviour b)
		{
			b.StopAllCoroutines();
			if (b.awoken) Call(b, "OnDestroy", null);
			b.StopAllCoroutines();
			invokes.ForEach(i => { if (ReferenceEquals(i.owner, b)) i.owner = null; });
			behaviours.RemoveAll(x => ReferenceEquals(x, b));
		}

		// --- messages ---

		static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();

		/// <summary>The method of that name on the most derived type (private ones too); with an argument a one-parameter one is preferred.</summary>
		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			if (methodCache.TryGetValue((type, name, withArg), out var found)) return found;
			MethodInfo best = null;
			for (var t = type; t != null && best == null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == (withArg ? 1 : 0)) { best = m; break; }
					if (n == 0) best = m;
				}
			return methodCache[(type, name, withArg)] = best;
		}

		/// <summary>Calls a message; an IEnumerator result runs as a coroutine; exceptions are logged. False when there is no such method.</summary>
		internal static bool Call(Object target, string name, object arg)
		{
			var m = FindMethod(target.GetType(), name, arg != null);
			if (m == null) return false;
			try
			{
				var r = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator e && target is MonoBehaviour b) b.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
			catch (ArgumentException e) { Report(e); }
			return true;
		}

		internal static void Report(Exception e)
		{
			exceptions.Add(e);
			Debug.LogException(e);
		}

		// --- coroutines ---

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		static void RunCoroutines(int phase)
		{
			foreach (var c in coroutines.ToArray()) if (!c.done && Ready(c, phase)) Resume(c);
			coroutines.RemoveAll(c => c.done);
		}

		static bool Ready(Coroutine c, int phase)
		{
			switch (c.wait)
			{
				case WaitForEndOfFrame _: return phase == EndPhase;
				case WaitForFixedUpdate _: return phase == FixedPhase;
				case WaitForSeconds _: return phase == UpdatePhase && Time.frameCount > c.frame && Time.time >= c.until;
				case Coroutine other: return phase == UpdatePhase && other.done;
				case AsyncOperation op: return phase == UpdatePhase && op.isDone;
				default: return phase == UpdatePhase && Time.frameCount > c.frame;
			}
		}

		static void Resume(Coroutine c)
		{
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); c.done = true; return; }
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = y;
				c.frame = Time.frameCount;
				if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
				return;
			}
		}
	}
}
