// Stand-in for the Unity engine: the deep copy behind Object.Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>Copies a GameObject hierarchy (or an asset) with its serialized fields; references into the copy are remapped.</summary>
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly HashSet<Type> core = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo is null)
			{
				var asset = (Object)New(original.GetType());
				map[original] = asset;
				CopyFields(original, asset, map);
				asset.name = original.name + "(Clone)";
				return asset;
			}
			EngineHost.suspend++;
			GameObject go;
			try
			{
				go = CloneTree(srcGo, map);
				go.name = srcGo.name + "(Clone)";
				foreach (var kv in new List<KeyValuePair<object, object>>(map))
				{
					if (kv.Key is Transform st)
					{
						var dt = (Transform)kv.Value;
						dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
					}
					if (kv.Key is Behaviour sb) ((Behaviour)kv.Value).en = sb.en;
					if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
				}
				if (parent != null) go.transform.SetParent(parent, false);
				if (position.HasValue) { go.transform.position = position.Value; go.transform.rotation = rotation; }
				else if (worldStays) { go.transform.position = srcGo.transform.position; go.transform.rotation = srcGo.transform.rotation; }
			}
			finally { EngineHost.suspend--; }
			EngineHost.Activate(go);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, isActive = src.isActive };
			if (src.transform is RectTransform) go.ReplaceTransform(new RectTransform());
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.components)
				if (!(c is Transform)) map[c] = go.Attach((Component)New(c.GetType()));
			foreach (var child in src.transform.children)
				CloneTree(child.gameObject, map).transform.SetParentRaw(go.transform);
			return go;
		}

		static object New(Type t) =>
			t.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (var t = src.GetType(); t != null && t != typeof(object) && !core.Contains(t); t = t.BaseType)
			{
				bool eng = t.Assembly == engine;
				foreach (var f in t.GetFields(Fields))
					if (eng ? !f.IsDefined(typeof(NonSerializedAttribute), false) : Serialized(f)) f.SetValue(dst, Copy(f.GetValue(src), map));
			}
		}

		static bool Serialized(FieldInfo f) =>
			!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType, true);

		static bool Serializable(Type t, bool allowList)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return allowList && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowList && Serializable(t.GetGenericArguments()[0], false);
			return !typeof(Delegate).IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract && Deep(t);
		}

		static bool Deep(Type t) =>
			t.Assembly == engine || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");

		static object Copy(object v, Dictionary<object, object> map)
		{
			// A null reference stays null in the copy; outside SerializeReference fields, Unity's
			// serializer gives a null field of a serializable class a new default instance.
			if (v == null) return null;
			var t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Object) return v;
			object n;
			switch (v)
			{
				case Array a:
					var na = Array.CreateInstance(t.GetElementType(), a.Length);
					map[v] = na;
					for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
					return na;
				case IList l when t.IsGenericType:
					var nl = (IList)Activator.CreateInstance(t);
					map[v] = nl;
					foreach (var x in l) nl.Add(Copy(x, map));
					return nl;
				case IDictionary d:
					var nd = (IDictionary)Activator.CreateInstance(t);
					map[v] = nd;
					foreach (DictionaryEntry e in d) nd[Copy(e.Key, map)] = Copy(e.Value, map);
					return nd;
				case Delegate dl:
					return dl.Target != null && dl.GetInvocationList().Length == 1 && map.TryGetValue(dl.Target, out var target) ? Delegate.CreateDelegate(t, target, dl.Method) : dl;
			}
			if (!Deep(t)) return v;
			n = New(t);
			// Registering the copy in map keeps shared and circular references shared in the
			// clone. Unity serializes plain classes by value, so there two fields that hold one
			// object get separate copies.
			map[v] = n;
			CopyFields(v, n, map);
			return n;
		}
	}
}
