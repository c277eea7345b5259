// Stand-in for the Unity engine: Resources (assets the host registers by path).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Assets by path; unknown paths give null.</summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

		/// <summary>Host API: makes an asset loadable under a path; a GameObject becomes a prefab, a ScriptableObject gets OnEnable (its fields are loaded).</summary>
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject go) EngineHost.MakePrefab(go);
			if (asset is ScriptableObject) EngineHost.Call(asset, "OnEnable", null);
			registry[path] = asset;
		}

		public static Object Load(string path) => registry.TryGetValue(path, out var o) && o ? o : null;
		public static T Load<T>(string path) where T : Object => Load(path) as T ?? ((Load(path) as GameObject)?.GetComponent<T>());
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}
}
