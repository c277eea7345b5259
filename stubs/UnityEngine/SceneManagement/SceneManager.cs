// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes built by host-registered builders).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	/// <summary>A loaded scene.</summary>
	public struct Scene
	{
		public string name { get; internal set; }
	}

	/// <summary>Loads scenes at the end of the frame by calling the builder the host registered for the name.</summary>
	public static class SceneManager
	{
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static Scene active;
		static string pending;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static int sceneCountInBuildSettings => scenes.Count;
		public static Scene GetActiveScene() => active;

		/// <summary>Host API: the builder that creates the objects of a scene.</summary>
		public static void RegisterScene(string name, Action build)
		{
			int i = scenes.FindIndex(s => s.name == name);
			if (i >= 0) scenes[i] = (name, build); else scenes.Add((name, build));
		}

		public static void LoadScene(string sceneName)
		{
			if (scenes.FindIndex(s => s.name == sceneName) < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
			else pending = sceneName;
		}

		/// <summary>End of frame: destroys the objects not kept by DontDestroyOnLoad, builds the new scene, wakes it, fires sceneLoaded.</summary>
		internal static void ProcessLoad()
		{
			if (pending == null) return;
			int index = scenes.FindIndex(s => s.name == pending);
			pending = null;
			foreach (var go in EngineHost.objects.ToArray())
				if (go.transform.par == null && !go.keep && !go.prefab) EngineHost.DestroyNow(go);
			active = new Scene { name = scenes[index].name };
			Time.timeSinceLevelLoad = 0f;
			EngineHost.suspend++;
			try { scenes[index].build?.Invoke(); }
			catch (Exception e) { EngineHost.Report(e); }
			finally { EngineHost.suspend--; }
			EngineHost.ActivateAll();
			sceneLoaded?.Invoke(active, LoadSceneMode.Single);
		}

		internal static void ResetState() { pending = null; active = default; }
	}
}
