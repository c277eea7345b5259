// Stand-in for the Unity engine: ScriptableObject (data assets).
using System;
using System.Linq;

namespace UnityEngine
{
	/// <summary>A data asset not attached to a GameObject; Awake and OnEnable run when it is created, OnEnable again when the host registers it as loaded.</summary>
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			EngineHost.Call(so, "Awake", null);
			EngineHost.Call(so, "OnEnable", null);
			return so;
		}
		/// <summary>By class name; null (and an error logged) when no ScriptableObject class has that name.</summary>
		public static ScriptableObject CreateInstance(string className)
		{
			var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null && typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract);
			if (type == null) { Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name."); return null; }
			return CreateInstance(type);
		}
	}
}
