using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One instance per type that lives across scene loads: the one already in the scene, else one made
/// from its [Prefab] in Resources, else a new object carrying only the component. Copies that a
/// later scene brings along are removed once it has loaded.
/// </summary>
public abstract class GameEngineSingleton<T> : MonoBehaviour where T : GameEngineSingleton<T>
{
	static T _instance;
	static bool sceneLoadedHooked;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				if (_instance == null)
				{
					_instance = Create();
				}
				if (_instance.transform.parent != null)
				{
					_instance.transform.SetParent(null, true);
				}
				DontDestroyOnLoad(_instance.gameObject);
				if (!sceneLoadedHooked)
				{
					sceneLoadedHooked = true;
					SceneManager.sceneLoaded += OnSceneLoaded;
				}
			}
			return _instance;
		}
	}

	public static void Initialize()
	{
		T instance = Instance;
	}

	/// <summary>
	/// The object is made inactive and activated only once _instance is set, so an Awake that
	/// reaches Instance finds this object instead of making a second one.
	/// </summary>
	static T Create()
	{
		GameObject go = null;
		PrefabAttribute prefabAttribute = (PrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute), true);
		if (prefabAttribute != null)
		{
			string prefabName = string.IsNullOrEmpty(prefabAttribute.name) ? typeof(T).Name : prefabAttribute.name;
			GameObject prefab = Resources.Load(prefabName) as GameObject;
			if (prefab != null && prefab.GetComponent<T>() != null)
			{
				bool prefabActive = prefab.activeSelf;
				prefab.SetActive(false);
				go = Instantiate(prefab);
				prefab.SetActive(prefabActive);
				go.name = prefab.name;
			}
		}
		if (go == null)
		{
			go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			go.AddComponent<T>();
		}
		_instance = go.GetComponent<T>();
		go.SetActive(true);
		return _instance;
	}

	static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (_instance == null)
		{
			return;
		}
		foreach (T other in FindObjectsOfType<T>())
		{
			if (other != _instance)
			{
				Destroy(other);
			}
		}
	}
}
