// Stand-in for the Unity engine: immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin); nothing is drawn, the controls of the last OnGUI pass are listed and the host may press a button.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUISkin
	{
		public GUIStyle button = new GUIStyle(), toggle = new GUIStyle(), label = new GUIStyle();
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static GUISkin skin = new GUISkin();

		/// <summary>Host API: the labels and "[button]"s of the last OnGUI pass.</summary>
		public static readonly System.Collections.Generic.List<string> drawn = new System.Collections.Generic.List<string>();
		static readonly System.Collections.Generic.List<string> drawing = new System.Collections.Generic.List<string>();
		internal static string pressed;

		/// <summary>Host API: the next OnGUI pass finds the button whose text starts with this pressed.</summary>
		public static void Click(string text) { pressed = text; }

		internal static void BeginPass() { drawing.Clear(); }

		internal static void EndPass() { drawn.Clear(); drawn.AddRange(drawing); }

		internal static void Draw(string text) { drawing.Add(text); }

		public static void Label(Rect position, string text, GUIStyle style) { Draw(text); }
	}

	public static class GUILayout
	{
		public static Rect Window(int id, Rect clientRect, GUI.WindowFunction func, string text) { func(id); return clientRect; }

		public static bool Button(string text)
		{
			GUI.Draw("[" + text + "]");
			if (GUI.pressed == null || !text.StartsWith(GUI.pressed)) return false;
			GUI.pressed = null;
			return true;
		}
	}
}
