// Stand-in for the Unity engine: UI layout components as plain data holders (no layout is computed).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		public float minHeight = -1f, preferredHeight = -1f;
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
		public void SetLayoutHorizontal() { }
	}

	public class HorizontalLayoutGroup : LayoutGroup { }
	public class VerticalLayoutGroup : LayoutGroup { }

	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}
