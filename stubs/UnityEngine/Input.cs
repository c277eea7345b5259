// Stand-in for the Unity engine: Input (key state set by the host).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	/// <summary>Keys the host presses and releases; down/up last for the frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);

		/// <summary>Host API: press (true) or release (false) a key.</summary>
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key)) down.Add(key);
			else if (!pressed && held.Remove(key)) up.Add(key);
		}

		internal static void EndFrame() { down.Clear(); up.Clear(); }
		internal static void ResetState() { held.Clear(); EndFrame(); }
	}
}
