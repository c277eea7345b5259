// Stand-in for the Unity engine: GameObject (components, activity, tags, layers, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An object in the scene: a Transform plus components.</summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isActive = true, keep, prefab;
		public Transform transform { get; private set; }
		/// <summary>
		/// Any string is accepted here, while Unity rejects a tag that is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Attach(new Transform());
			EngineHost.objects.Add(this);
		}

		public bool activeSelf => isActive;
		[Obsolete] public bool active { get => isActive; set => SetActive(value); }
		public bool activeInHierarchy
		{
			get { for (var t = transform; t != null; t = t.par) if (!t.go.isActive || t.go.prefab) return false; return !destroyed; }
		}
		public void SetActive(bool value)
		{
			if (isActive == value) return;
			bool was = activeInHierarchy;
			isActive = value;
			EngineHost.ActivityChanged(this, was);
		}
		public bool CompareTag(string t) => tag == t;

		internal Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour b) EngineHost.behaviours.Add(b);
			return c;
		}
		internal void ReplaceTransform(Transform t)
		{
			var old = transform;
			components[components.IndexOf(old)] = t;
			t.go = this;
			t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
			if (old.par != null) old.par.children[old.par.children.IndexOf(old)] = t;
			t.par = old.par;
			foreach (var c in old.children) { c.par = t; t.children.Add(c); }
			old.destroyed = true;
			transform = t;
		}

		/// <summary>Adds a component; Awake and OnEnable run at once when the object is active.</summary>
		public Component AddComponent(Type t)
		{
			if (t == typeof(RectTransform))
			{
				if (!(transform is RectTransform)) ReplaceTransform(new RectTransform());
				return transform;
			}
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var need in new[] { r.m_Type0, r.m_Type1 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			var c = Attach((Component)Activator.CreateInstance(t, true));
			EngineHost.Activate(this, c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type t) => components.Find(c => t.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);

		/// <summary>Calls the method by name on every MonoBehaviour of this object (private ones too).</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			if (activeInHierarchy)
				foreach (var c in components.ToArray())
					if (c is MonoBehaviour b && !b.destroyed) found |= EngineHost.Call(b, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		/// <summary>An active object by name, or by path "a/b/c" ("/a/..." starts at a root).</summary>
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var go in EngineHost.objects.ToArray())
			{
				if (go.name != parts[0] || !go.activeInHierarchy || (rooted && go.transform.par != null)) continue;
				if (parts.Length == 1) return go;
				var t = go.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		/// <summary>
		/// Gives null when no active object has the tag, even for a tag that is not defined, while
		/// Unity throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => EngineHost.objects.Find(g => g.tag == tag && g.activeInHierarchy);
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
