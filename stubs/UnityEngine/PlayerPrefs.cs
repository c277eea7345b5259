// Stand-in for the Unity engine: PlayerPrefs, kept in a file in Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>Typed key/value store written to PlayerPrefs.json on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> data;
		static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, string> Data =>
			data ??= System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();

		static string Get(string key, char type) => Data.TryGetValue(key, out var v) && v[0] == type ? v.Substring(2) : null;
		/// <summary>
		/// Every Set writes the whole file at once, unlike Unity, which keeps changes in memory
		/// until Save is called or the application quits.
		/// </summary>
		static void Set(string key, char type, string value) { Data[key] = type + ":" + value; Save(); }

		public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, 'f') is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
		public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, 's', value);
		public static bool HasKey(string key) => Data.ContainsKey(key);
		public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
		public static void DeleteAll() { Data.Clear(); Save(); }
		public static void Save() => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Data));

		/// <summary>Forgets the cached values; the next access reads the file again (the data folder may have changed).</summary>
		internal static void Reload() => data = null;
	}
}
