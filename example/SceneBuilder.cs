using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds a scene as the engine would load it: root objects with their components, then every
/// serialized field that is still null gets what a scene would hold - a child object carrying the
/// field's type, named after the field, or a blank placeholder for art. Awake runs once the whole
/// scene is built, when the roots are activated in the order they were added.
/// </summary>
public class SceneBuilder
{
	const int MaxDepth = 6;

	/// <summary>Array sizes the scene states, by "Type.field".</summary>
	public static Dictionary<string, int> arraySizes = new Dictionary<string, int>();

	/// <summary>Which prefab type carries which extra components, by prefab type.</summary>
	public static Dictionary<Type, Type[]> prefabComponents = new Dictionary<Type, Type[]>();

	/// <summary>Extra components that the object of a field carries, by "Type.field".</summary>
	public static Dictionary<string, Type[]> fieldComponents = new Dictionary<string, Type[]>();

	/// <summary>The scene object that a field not named after it points at, by field name.</summary>
	public static Dictionary<string, string> fieldObjects = new Dictionary<string, string>();

	/// <summary>Called for every object the builder makes, so a scene can add what reflection can't know.</summary>
	public static Action<GameObject, Type> onObjectMade;

	readonly List<GameObject> roots = new List<GameObject>();
	readonly Dictionary<Type, Component> sceneComponents = new Dictionary<Type, Component>();
	readonly Dictionary<Type, object> prefabs = new Dictionary<Type, object>();
	readonly List<KeyValuePair<Component, int>> toFill = new List<KeyValuePair<Component, int>>();

	public GameObject Root(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type t in components)
		{
			Component c = Add(go, t);
			if (!sceneComponents.ContainsKey(t))
			{
				sceneComponents[t] = c;
			}
		}
		roots.Add(go);
		return go;
	}

	/// <summary>A prefab asset registered in Resources under its name, filled like a scene object.</summary>
	public static GameObject Prefab(string name, params Type[] components)
	{
		SceneBuilder b = new SceneBuilder();
		GameObject go = EngineHost.MakePrefab(new GameObject(name));
		foreach (Type t in components)
		{
			b.Add(go, t);
		}
		b.Finish();
		Resources.Register(name, go);
		return go;
	}

	public T Root<T>(string name = null) where T : Component
	{
		return Root(name ?? typeof(T).Name, typeof(T)).GetComponent<T>();
	}

	/// <summary>A root object of this scene by name.</summary>
	public GameObject Get(string name)
	{
		return roots.Find(r => r.name == name);
	}

	/// <summary>Adds a component and the ones it needs, and queues it for filling.</summary>
	public Component Add(GameObject go, Type t, int depth = 0)
	{
		Component c = go.GetComponent(t);
		if (c == null)
		{
			c = go.AddComponent(t);
		}
		if (typeof(GameEngineMenu).IsAssignableFrom(t))
		{
			AddMenuParts(go);
		}
		Type[] extra;
		if (prefabComponents.TryGetValue(t, out extra))
		{
			foreach (Type e in extra)
			{
				if (go.GetComponent(e) == null)
				{
					go.AddComponent(e);
				}
			}
		}
		if (c is MonoBehaviour)
		{
			toFill.Add(new KeyValuePair<Component, int>(c, depth));
		}
		if (onObjectMade != null)
		{
			onObjectMade(go, t);
		}
		return c;
	}

	/// <summary>A menu carries an Animator with the Open and Closed states, a CanvasGroup and a RectTransform.</summary>
	public static void AddMenuParts(GameObject go)
	{
		if (go.GetComponent<RectTransform>() == null)
		{
			go.AddComponent<RectTransform>();
		}
		if (go.GetComponent<CanvasGroup>() == null)
		{
			go.AddComponent<CanvasGroup>();
		}
		if (go.GetComponent<Animator>() == null)
		{
			Animator animator = go.AddComponent<Animator>();
			animator.runtimeAnimatorController = Scenes.MenuController();
		}
	}

	/// <summary>Sets the inspector values the data states, fills the rest, then activates the roots (Awake, OnEnable).</summary>
	public void Finish()
	{
		for (int i = 0; i < toFill.Count; i++)
		{
			Assets.Apply(toFill[i].Key);
			Fill(toFill[i].Key, toFill[i].Value);
		}
		foreach (GameObject go in roots)
		{
			go.SetActive(true);
		}
	}

	public static IEnumerable<FieldInfo> SerializedFields(Type t)
	{
		for (; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(HideInInspector), true))
				{
					continue;
				}
				if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
				{
					yield return f;
				}
			}
		}
	}

	void Fill(object owner, int depth)
	{
		Component ownerComponent = owner as Component;
		foreach (FieldInfo f in SerializedFields(owner.GetType()))
		{
			Type ft = f.FieldType;
			object value = f.GetValue(owner);
			if (ft == typeof(string))
			{
				if (value == null)
				{
					f.SetValue(owner, "");
				}
				continue;
			}
			if (ft.IsArray)
			{
				Array a = value as Array;
				int size;
				if (!arraySizes.TryGetValue(f.DeclaringType.Name + "." + f.Name, out size))
				{
					size = 0;
				}
				if (a == null || a.Length < size)
				{
					Array n = Array.CreateInstance(ft.GetElementType(), size);
					if (a != null)
					{
						Array.Copy(a, n, a.Length);
					}
					a = n;
					f.SetValue(owner, a);
				}
				for (int i = 0; i < a.Length; i++)
				{
					if (a.GetValue(i) == null || a.GetValue(i).Equals(null))
					{
						a.SetValue(Make(ft.GetElementType(), f.Name + i, ownerComponent, depth), i);
					}
				}
				continue;
			}
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
			{
				if (value == null)
				{
					f.SetValue(owner, Activator.CreateInstance(ft));
				}
				continue;
			}
			if (value != null && !value.Equals(null))
			{
				continue;
			}
			object made = Make(ft, f.Name, ownerComponent, depth);
			if (made != null)
			{
				f.SetValue(owner, made);
				Type[] extra;
				if (fieldComponents.TryGetValue(f.DeclaringType.Name + "." + f.Name, out extra))
				{
					GameObject go = made is Component ? ((Component)made).gameObject : (GameObject)made;
					foreach (Type e in extra)
					{
						go.AddComponent(e);
					}
				}
			}
		}
	}

	/// <summary>What a scene holds for a field of this type: a linked scene component, a child object, a placeholder.</summary>
	object Make(Type ft, string name, Component owner, int depth)
	{
		if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
		{
			if (owner == null || depth >= MaxDepth || ft.IsAbstract || ft.IsInterface)
			{
				return null;
			}
			// A field named after a scene object (menuGameMode -> MenuGameMode), or stated for it, points at it.
			string objectName;
			GameObject named = Get(fieldObjects.TryGetValue(name, out objectName) ? objectName : char.ToUpper(name[0]) + name.Substring(1));
			if (named != null && ft != typeof(GameObject) && named.GetComponent(ft) != null)
			{
				return named.GetComponent(ft);
			}
			Component existing;
			// Menus are the scene's own roots: a menu field points at one or stays empty.
			if (typeof(GameEngineMenu).IsAssignableFrom(ft) && !name.StartsWith("prefab"))
			{
				return sceneComponents.TryGetValue(ft, out existing) ? existing : null;
			}
			if (ft != typeof(Transform) && ft != typeof(RectTransform) && sceneComponents.TryGetValue(ft, out existing) && !name.StartsWith("prefab"))
			{
				return existing;
			}
			bool prefab = name.StartsWith("prefab");
			object shared;
			if (prefab && prefabs.TryGetValue(ft, out shared))
			{
				return shared;
			}
			GameObject child = new GameObject(name);
			if (prefab)
			{
				// A prefab is an asset: never active in the scene; Instantiate makes live copies of it.
				EngineHost.MakePrefab(child);
			}
			else
			{
				child.SetActive(false);
				child.transform.SetParent(owner.transform, false);
			}
			object result = child;
			if (ft == typeof(RectTransform))
			{
				result = child.AddComponent<RectTransform>();
			}
			else if (ft == typeof(Transform))
			{
				result = child.transform;
			}
			else if (ft != typeof(GameObject))
			{
				result = Add(child, ft, depth + 1);
			}
			child.SetActive(true);
			if (prefab)
			{
				prefabs[ft] = result;
			}
			return result;
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
		{
			if (typeof(ScriptableObject).IsAssignableFrom(ft) || ft.IsAbstract)
			{
				return null;
			}
			UnityEngine.Object placeholder = (UnityEngine.Object)Activator.CreateInstance(ft, true);
			placeholder.name = name;
			return placeholder;
		}
		if (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(ft))
		{
			object o = Activator.CreateInstance(ft);
			if (depth < MaxDepth)
			{
				Fill(o, depth + 1);
			}
			return o;
		}
		return null;
	}
}
