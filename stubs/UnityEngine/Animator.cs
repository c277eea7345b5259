// Stand-in for the Unity engine: Animator, its controller (states declared by the host), state behaviours and animation events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// An Avatar carries no data here and the Animator never reads it; Unity's Avatar maps a rig's
	/// bones and reports isHuman and isValid.
	/// </summary>
	public class Avatar : Object { }

	/// <summary>Called on the behaviours of the state being entered, updated and left (each Animator has its own copies).</summary>
	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
	}

	public struct AnimatorStateInfo
	{
		public int shortNameHash, fullPathHash;
		public float normalizedTime, length;
		public bool loop;
		public bool IsName(string name) { int h = Animator.StringToHash(name); return h == shortNameHash || h == fullPathHash; }
	}

	/// <summary>
	/// The state machine of an Animator, declared by the host (one layer, "Base Layer"):
	/// AddState(name, length, loop, behaviours) - the first state added is the default one;
	/// AddTransition(from, to, parameter, value, duration) - from null means any state; value null means the parameter is a trigger
	/// (consumed when the transition is taken), a bool or int must be equal, a float exceeded; parameter null means on exit time
	/// (when the state's normalizedTime reaches 1);
	/// AddEvent(state, normalizedTime, functionName) - an animation event sent by SendMessage to the Animator's GameObject;
	/// AddCurve(state, componentType, member, from, to) - a float field or property of a component on the Animator's GameObject
	/// animated from one value to the other over the state (e.g. CanvasGroup.alpha).
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
		internal sealed class State
		{
			public string name;
			public int hash, fullHash;
			public float length;
			public bool loop;
			public StateMachineBehaviour[] behaviours;
			public readonly List<(float time, string function)> events = new List<(float, string)>();
			public readonly List<(Type component, string member, float from, float to)> curves = new List<(Type, string, float, float)>();
		}
		internal sealed class Transition { public State from, to; public int param; public object value; public float duration; }

		[NonSerialized] internal readonly List<State> states = new List<State>();
		[NonSerialized] internal readonly List<Transition> transitions = new List<Transition>();
		public string defaultState;

		public RuntimeAnimatorController AddState(string name, float length = 1f, bool loop = false, params StateMachineBehaviour[] behaviours)
		{
			states.Add(new State { name = name, hash = Animator.StringToHash(name), fullHash = Animator.StringToHash("Base Layer." + name), length = length, loop = loop, behaviours = behaviours });
			defaultState ??= name;
			return this;
		}
		public RuntimeAnimatorController AddTransition(string from, string to, string parameter = null, object value = null, float duration = 0f)
		{
			transitions.Add(new Transition { from = from == null ? null : Get(from), to = Get(to), param = parameter == null ? 0 : Animator.StringToHash(parameter), value = parameter == null ? null : value ?? "trigger", duration = duration });
			return this;
		}
		public RuntimeAnimatorController AddEvent(string state, float normalizedTime, string functionName)
		{
			Get(state).events.Add((normalizedTime, functionName));
			return this;
		}
		public RuntimeAnimatorController AddCurve(string state, Type component, string member, float from, float to)
		{
			Get(state).curves.Add((component, member, from, to));
			return this;
		}
		State Get(string name) => Find(Animator.StringToHash(name)) ?? throw new ArgumentException("No animator state " + name);
		internal State Find(int hash) => states.Find(s => s.hash == hash || s.fullHash == hash);
	}

	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public class Animator : Behaviour
	{
		sealed class Run { public RuntimeAnimatorController.State state; public float time; public bool fresh = true; }

		static readonly List<Animator> all = new List<Animator>();
		public RuntimeAnimatorController runtimeAnimatorController;
		public Avatar avatar;
		public float speed = 1f;
		/// <summary>UnscaledTime animates on while the game is paused (timeScale 0).</summary>
		public AnimatorUpdateMode updateMode;
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		[NonSerialized] Run cur, next;
		[NonSerialized] float fadeLeft;
		[NonSerialized] (RuntimeAnimatorController.State state, float time, float fade)? pending;
		[NonSerialized] Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]> owned;

		public Animator() { all.Add(this); }

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (char ch in name) { crc ^= (byte)ch; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			return (int)~crc;
		}

		/// <summary>True once the controller runs on an active object; deactivating the object resets states and parameters.</summary>
		public bool isInitialized => Ready();

		/// <summary>
		/// The default state starts on the first Ready call, so reading isInitialized,
		/// IsInTransition or GetCurrentAnimatorStateInfo can itself enter it and run its
		/// OnStateEnter behaviours; in Unity such reads have no such effect.
		/// </summary>
		bool Ready()
		{
			if (destroyed || runtimeAnimatorController == null || !gameObject.activeInHierarchy)
			{
				if (cur != null && !destroyed) { cur = next = null; pending = null; parameters.Clear(); }
				return false;
			}
			if (cur == null)
			{
				if (!enabled) return false;
				var d = runtimeAnimatorController.Find(StringToHash(runtimeAnimatorController.defaultState ?? ""));
				if (d == null) return false;
				cur = new Run { state = d };
				Enter(cur);
			}
			return true;
		}

		/// <summary>
		/// Any name or hash is stored here, with whatever type was set last; Unity only sets
		/// parameters that the controller declares, and it warns for an unknown name.
		/// </summary>
		public void SetBool(string name, bool v) => parameters[StringToHash(name)] = v;
		public void SetBool(int id, bool v) => parameters[id] = v;
		public bool GetBool(string name) => GetBool(StringToHash(name));
		public bool GetBool(int id) => parameters.TryGetValue(id, out var v) && v is bool b && b;
		public void SetFloat(string name, float v) => parameters[StringToHash(name)] = v;
		public void SetFloat(int id, float v) => parameters[id] = v;
		public float GetFloat(string name) => parameters.TryGetValue(StringToHash(name), out var v) && v is float f ? f : 0f;
		public void SetInteger(string name, int v) => parameters[StringToHash(name)] = v;
		public void SetInteger(int id, int v) => parameters[id] = v;
		public void SetTrigger(string name) => SetBool(name, true);
		public void SetTrigger(int id) => SetBool(id, true);
		public void ResetTrigger(string name) => SetBool(name, false);
		public void ResetTrigger(int id) => SetBool(id, false);

		/// <summary>Back to the default state on the next update (parameters are kept).</summary>
		public void Rebind() { cur = next = null; pending = null; }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			var s = Target(stateNameHash);
			if (s != null && (float.IsNegativeInfinity(normalizedTime) ? cur?.state != s : true))
				pending = (s, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime, 0f);
		}
		public void CrossFade(string stateName, float normalizedDuration, int layer = -1) => CrossFade(StringToHash(stateName), normalizedDuration, layer);
		public void CrossFade(int stateNameHash, float normalizedDuration, int layer = -1) => Fade(stateNameHash, normalizedDuration * (cur?.state.length ?? 0f));
		public void CrossFadeInFixedTime(string stateName, float fixedDuration, int layer = -1) => Fade(StringToHash(stateName), fixedDuration);
		public void CrossFadeInFixedTime(int stateNameHash, float fixedDuration, int layer = -1) => Fade(stateNameHash, fixedDuration);
		void Fade(int hash, float duration)
		{
			var s = Target(hash);
			if (s != null && cur?.state != s && next?.state != s) pending = (s, 0f, duration);
		}
		RuntimeAnimatorController.State Target(int hash)
		{
			var s = runtimeAnimatorController?.Find(hash);
			if (s == null && runtimeAnimatorController != null) Debug.LogWarning("Animator on " + name + ": state could not be found (hash " + hash + ")");
			return s;
		}

		public bool IsInTransition(int layerIndex) => Ready() && next != null;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Ready() ? Info(cur) : default;

		static AnimatorStateInfo Info(Run r) => new AnimatorStateInfo
		{
			shortNameHash = r.state.hash, fullPathHash = r.state.fullHash, length = r.state.length, loop = r.state.loop,
			normalizedTime = r.state.length > 0 ? r.time / r.state.length : 1f
		};

		internal static void EngineStepAll(float dt)
		{
			all.RemoveAll(a => a.destroyed);
			foreach (var a in all.ToArray()) if (!a.destroyed) a.Step(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : dt);
		}

		void Step(float dt)
		{
			if (!Ready() || !enabled) return;
			dt *= speed;
			if (pending.HasValue)
			{
				var p = pending.Value;
				pending = null;
				Start(p.state, p.time * p.state.length, p.fade);
			}
			if (cur == null) return;
			Advance(cur, dt);
			if (cur == null) return;
			if (next != null)
			{
				Advance(next, dt);
				if ((fadeLeft -= dt) <= 0f) Finish();
			}
			else if (cur != null)
			{
				// any-state transitions first, then the current state's own
				foreach (bool any in new[] { true, false })
					foreach (var t in runtimeAnimatorController.transitions)
					{
						if (any ? t.from != null || t.to == cur.state && !(t.value is string) : t.from != cur.state) continue;
						if (!Holds(t, cur)) continue;
						if (t.value is string) parameters[t.param] = false;
						Start(t.to, 0f, t.duration);
						return;
					}
			}
		}

		bool Holds(RuntimeAnimatorController.Transition t, Run r)
		{
			// A transition without a parameter fires only once the state reaches its end; in
			// Unity, exit time is set on each transition.
			if (t.value == null) return r.state.length <= 0 || r.time >= r.state.length;
			parameters.TryGetValue(t.param, out var v);
			switch (t.value)
			{
				case string _: return v is bool trig && trig;
				case float f: return v is float x && x > f;
				default: return Equals(t.value, v ?? (t.value is bool ? false : (object)0));
			}
		}

		void Start(RuntimeAnimatorController.State s, float time, float fade)
		{
			if (next != null) Finish();
			if (cur == null) return;
			next = new Run { state = s, time = time };
			fadeLeft = fade;
			Enter(next);
			if (fade <= 0f && next != null) Finish();
		}

		void Finish()
		{
			var old = cur;
			if (next == null || old == null) return;
			cur = next;
			next = null;
			foreach (var b in Behaviours(old.state)) Safe(() => b.OnStateExit(this, Info(old), 0));
		}

		void Enter(Run r)
		{
			// OnStateMachineEnter runs for every state entered, before OnStateEnter; in Unity it
			// runs only when a sub-state machine is entered through its Entry node.
			foreach (var b in Behaviours(r.state)) Safe(() => b.OnStateMachineEnter(this, r.state.fullHash));
			foreach (var b in Behaviours(r.state)) Safe(() => b.OnStateEnter(this, Info(r), 0));
		}

		void Advance(Run r, float dt)
		{
			float len = r.state.length, a = r.time, b = r.time + dt;
			if (r.fresh) { a -= 1e-6f; r.fresh = false; }
			r.time = b;
			if (len > 0)
				foreach (var (at, fn) in r.state.events)
					for (float k = r.state.loop ? Mathf.Floor(a / len) : 0f; (k + at) * len <= b; k++)
					{
						if ((k + at) * len > a) gameObject.SendMessage(fn, null, SendMessageOptions.DontRequireReceiver);
						if (!r.state.loop) break;
					}
			foreach (var (type, member, from, to) in r.state.curves)
			{
				float t = len <= 0 ? 1f : r.state.loop ? b / len % 1f : Mathf.Clamp01(b / len);
				var c = GetComponent(type);
				var p = type.GetProperty(member);
				if (c == null) continue;
				if (p != null) p.SetValue(c, Mathf.Lerp(from, to, t)); else type.GetField(member)?.SetValue(c, Mathf.Lerp(from, to, t));
			}
			foreach (var x in Behaviours(r.state)) Safe(() => x.OnStateUpdate(this, Info(r), 0));
		}

		StateMachineBehaviour[] Behaviours(RuntimeAnimatorController.State s)
		{
			if (s.behaviours == null || s.behaviours.Length == 0) return Array.Empty<StateMachineBehaviour>();
			owned ??= new Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]>();
			if (!owned.TryGetValue(s, out var list)) owned[s] = list = Array.ConvertAll(s.behaviours, b => Instantiate(b));
			return list;
		}

		static void Safe(Action a)
		{
			try { a(); } catch (Exception e) { EngineHost.Report(e); }
		}
	}
}
