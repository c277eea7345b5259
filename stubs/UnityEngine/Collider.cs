// Stand-in for the Unity engine: colliders, PhysicMaterial and Collision (shapes for the plain physics step).
using System;

namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public float bounciness;
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}

	/// <summary>A collision shape; the physics step treats spheres exactly and everything else as an oriented box.</summary>
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public PhysicMaterial sharedMaterial;
		public Collider() { Physics.colliders.Add(this); }
		/// <summary>The material (an unnamed default one when none is set).</summary>
		public PhysicMaterial material { get => sharedMaterial ??= new PhysicMaterial("Default (Instance)"); set => sharedMaterial = value; }
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

		internal virtual Vector3 LocalCenter => Vector3.zero;
		internal virtual Vector3 LocalExtents => Vector3.one * 0.5f;
		internal void Box(out Vector3 c, out Quaternion q, out Vector3 e)
		{
			Vector3 s = transform.lossyScale;
			c = transform.TransformPoint(LocalCenter);
			q = transform.rotation;
			e = Vector3.Scale(new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)), LocalExtents);
		}
		internal float MinExtent() { Box(out _, out _, out Vector3 e); return Mathf.Min(e.x, Mathf.Min(e.y, e.z)); }

		/// <summary>World axis-aligned bounds.</summary>
		public Bounds bounds
		{
			get
			{
				Box(out Vector3 c, out Quaternion q, out Vector3 e);
				Vector3 x = q * new Vector3(e.x, 0, 0), y = q * new Vector3(0, e.y, 0), z = q * new Vector3(0, 0, e.z);
				Vector3 w = new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x), Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y), Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
				return new Bounds(c, w * 2);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 LocalCenter => center;
		internal override Vector3 LocalExtents => size * 0.5f;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 LocalCenter => center;
		internal override Vector3 LocalExtents => Vector3.one * radius;
		internal Vector3 WorldCenter => transform.TransformPoint(center);
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
	}

	/// <summary>A capsule, handled as its box.</summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		/// <summary>Axis of the capsule: 0 x, 1 y, 2 z.</summary>
		public int direction = 1;
		internal override Vector3 LocalCenter => center;
		internal override Vector3 LocalExtents { get { Vector3 e = Vector3.one * radius; e[direction] = Mathf.Max(radius, height * 0.5f); return e; } }
	}

	/// <summary>What OnCollisionEnter receives: the other collider.</summary>
	public class Collision
	{
		public Collider collider { get; }
		public GameObject gameObject => collider.gameObject;
		internal Collision(Collider other) { collider = other; }
	}
}
