// Stand-in for the Unity engine: CanvasGroup, RectOffset, TextAnchor.
using System;

namespace UnityEngine
{
	/// <summary>Alpha and input flags of a UI subtree (kept, not applied).</summary>
	[RequireComponent(typeof(RectTransform))]
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true;
	}

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
