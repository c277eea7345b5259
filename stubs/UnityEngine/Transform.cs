// Stand-in for the Unity engine: Transform and RectTransform (hierarchy and placement).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	/// <summary>Position, rotation, scale and the parent/child hierarchy of a GameObject.</summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform par;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get => par; set => SetParent(value); }
		public Transform root => par == null ? this : par.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public void SetParent(Transform p) => SetParent(p, true);
		/// <summary>Moves under p (null: a root); worldPositionStays keeps the world placement.</summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, par)) return;
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			bool was = go.activeInHierarchy;
			SetParentRaw(p);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			EngineHost.ActivityChanged(go, was);
		}
		internal void SetParentRaw(Transform p)
		{
			par?.children.RemoveAll(c => ReferenceEquals(c, this));
			par = p;
			p?.children.Add(this);
		}

		/// <summary>A descendant by name or by path "a/b/c" (inactive ones too).</summary>
		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				t = t.children.Find(c => c.go.name == part);
				if (t == null) return null;
			}
			return t;
		}
		/// <summary>
		/// Here a root always gives 0 and SetSiblingIndex does nothing on a root, unlike Unity,
		/// where root objects keep an order among the scene's roots that these calls read and
		/// change.
		/// </summary>
		public int GetSiblingIndex() => par == null ? 0 : par.children.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			if (par == null) return;
			par.children.Remove(this);
			par.children.Insert(Math.Max(0, Math.Min(index, par.children.Count)), this);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public Vector3 lossyScale
		{
			get { var s = localScale; return par == null ? s : Vector3.Scale(par.lossyScale, s); }
		}
		public Vector3 position
		{
			get => par == null ? localPosition : par.TransformPoint(localPosition);
			set => localPosition = par == null ? value : par.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => par == null ? localRotation : par.rotation * localRotation;
			set => localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 p) => rotation * Vector3.Scale(lossyScale, p) + position;
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var l = Quaternion.Inverse(rotation) * (p - position);
			var s = lossyScale;
			return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		public void LookAt(Transform target)
		{
			var d = target.position - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
		public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
	}

	/// <summary>A Transform with a 2D rectangle for UI; anchoredPosition is the local x/y (no layout is done).</summary>
	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 anchoredPosition
		{
			get => new Vector2(localPosition.x, localPosition.y);
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
		public Vector2 offsetMin
		{
			get => anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
			set { var max = offsetMax; sizeDelta = max - value; anchoredPosition = value + new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y); }
		}
		public Vector2 offsetMax
		{
			get => anchoredPosition + new Vector2(sizeDelta.x * (1f - pivot.x), sizeDelta.y * (1f - pivot.y));
			set { var min = offsetMin; sizeDelta = value - min; anchoredPosition = min + new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y); }
		}
		/// <summary>Size: sizeDelta plus the anchors' share of the parent's rect (or of the screen).</summary>
		public Rect rect
		{
			get
			{
				var ps = par is RectTransform p ? new Vector2(p.rect.width, p.rect.height) : new Vector2(Screen.width, Screen.height);
				var s = new Vector2(sizeDelta.x + (anchorMax.x - anchorMin.x) * ps.x, sizeDelta.y + (anchorMax.y - anchorMin.y) * ps.y);
				return new Rect(-s.x * pivot.x, -s.y * pivot.y, s.x, s.y);
			}
		}
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			var ps = par is RectTransform p ? new Vector2(p.rect.width, p.rect.height) : new Vector2(Screen.width, Screen.height);
			var d = sizeDelta;
			if (axis == Axis.Horizontal) d.x = size - (anchorMax.x - anchorMin.x) * ps.x;
			else d.y = size - (anchorMax.y - anchorMin.y) * ps.y;
			sizeDelta = d;
		}
	}
}
