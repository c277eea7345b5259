// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent, UnityAction).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public enum UnityEventCallState { Off, EditorAndRuntime, RuntimeOnly }

	/// <summary>Listeners set in the scene (persistent, copied by Instantiate) and ones added at run time.</summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		internal List<Delegate> persistent = new List<Delegate>();
		internal List<UnityEventCallState> states = new List<UnityEventCallState>();
		[NonSerialized] internal List<Delegate> runtime = new List<Delegate>();

		public void SetPersistentListenerState(int index, UnityEventCallState state) => states[index] = state;
		public void RemoveAllListeners() => runtime.Clear();
		/// <summary>Host API: a listener as the scene would have wired it.</summary>
		public void AddPersistentListener(Delegate call) { persistent.Add(call); states.Add(UnityEventCallState.RuntimeOnly); }

		internal IEnumerable<Delegate> Calls()
		{
			var list = new List<Delegate>();
			for (int i = 0; i < persistent.Count; i++) if (states[i] != UnityEventCallState.Off) list.Add(persistent[i]);
			list.AddRange(runtime);
			return list;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => runtime.Add(call);
		public void RemoveListener(UnityAction call) => runtime.Remove(call);
		public void Invoke() { foreach (UnityAction a in Calls()) a(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => runtime.Add(call);
		public void RemoveListener(UnityAction<T0> call) => runtime.Remove(call);
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls()) a(arg0); }
	}
}
