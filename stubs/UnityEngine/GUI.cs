// Stand-in for the Unity engine: immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin); nothing is drawn and no button is ever pressed.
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
		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public static class GUILayout
	{
		public static Rect Window(int id, Rect clientRect, GUI.WindowFunction func, string text) { func(id); return clientRect; }
		public static bool Button(string text) => false;
	}
}
