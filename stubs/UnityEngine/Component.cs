// Stand-in for the Unity engine: Component, Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Something attached to a GameObject.</summary>
	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go?.name; set => go.name = value; }
		/// <summary>
		/// Only compares strings in this stub, so a tag that is not defined gives false, while
		/// Unity reports an error for an undefined tag.
		/// </summary>
		public bool CompareTag(string t) => go.tag == t;
		public Component GetComponent(Type t) => go.GetComponent(t);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var a = GetComponentsInChildren<T>(includeInactive);
			return a.Length > 0 ? a[0] : default;
		}
		/// <summary>Components on this object and its descendants, depth first (active ones unless includeInactive).</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(go.transform, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, bool all, List<T> list)
		{
			if (!all && !t.gameObject.activeInHierarchy) return;
			foreach (var c in t.gameObject.components) if (c is T x) list.Add(x);
			foreach (var ch in t.children) Collect(ch, all, list);
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.par)
				if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(typeof(T)) is T x) return x;
			return default;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
	}

	/// <summary>A component that can be enabled or disabled (OnEnable/OnDisable for scripts).</summary>
	public class Behaviour : Component
	{
		internal bool en = true;
		public bool enabled
		{
			get => en;
			set { if (en == value) return; en = value; if (this is MonoBehaviour b) EngineHost.EnabledChanged(b); }
		}
		public bool isActiveAndEnabled => en && go != null && go.activeInHierarchy;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
}
