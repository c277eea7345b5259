// Stand-in for the Unity engine: Physics, Rigidbody, ForceMode (plain fixed-step integration, box/sphere contacts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	/// <summary>Fixed step: gravity, forces, drag and velocity move non-kinematic bodies; spheres and boxes collide with static and kinematic colliders; enter messages are sent by SendMessage.</summary>
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public static bool autoSyncTransforms = true;
		/// <summary>Relative normal speed below which contacts don't bounce.</summary>
		const float BounceThreshold = 2f;
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(), touchingNow = new HashSet<(Collider, Collider)>();
		const float ContactOffset = 0.01f;

		/// <summary>Bodies always read and write their Transform, so there is nothing to push.</summary>
		public static void SyncTransforms() { }

		/// <summary>
		/// A step here moves only non-kinematic bodies, collides them only with static and
		/// kinematic colliders and sends only enter messages, while Unity also collides dynamic
		/// bodies with each other and sends Stay and Exit messages.
		/// </summary>
		internal static void EngineStep(float dt)
		{
			bodies.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			var live = colliders.FindAll(c => c.enabled && c.gameObject.activeInHierarchy);
			// each collider belongs to its body, or to the outermost moving body above it (jointed parts move with it)
			var owner = new Dictionary<Collider, Rigidbody>();
			var shapes = new Dictionary<Rigidbody, List<Collider>>();
			foreach (var c in live)
			{
				var rb = c.attachedRigidbody;
				if (rb == null) continue;
				var root = rb.isKinematic ? rb : rb.Root();
				owner[c] = root;
				if (!shapes.TryGetValue(root, out var l)) shapes[root] = l = new List<Collider>();
				l.Add(c);
			}
			var movers = new List<(Rigidbody body, int depth)>();
			var parts = new Dictionary<Rigidbody, List<Rigidbody>>();
			foreach (var b in bodies)
			{
				if (!b.gameObject.activeInHierarchy) continue;
				if (b.isKinematic) { b.force = b.torque = Vector3.zero; continue; }
				// A non-kinematic body under another non-kinematic one is pooled with the
				// outermost and moved with one shared velocity in this stub, while Unity simulates
				// each Rigidbody on its own and links them only through joints.
				var root = b.Root();
				if (!parts.TryGetValue(root, out var l)) parts[root] = l = new List<Rigidbody>();
				l.Add(b);
				if (root != b) continue;
				int depth = 0;
				for (var t = b.transform.parent; t != null; t = t.parent) depth++;
				movers.Add((b, depth));
			}
			movers.Sort((x, y) => x.depth.CompareTo(y.depth));
			touchingNow.Clear();
			var messages = new List<(Collider self, Collider other, bool trigger)>();
			var none = new List<Collider>();
			foreach (var (b, _) in movers)
			{
				// jointed parts share one velocity: their momentum and forces are pooled
				float mass = 0f;
				Vector3 v = Vector3.zero, f = Vector3.zero, tq = Vector3.zero;
				foreach (var p in parts[b]) { mass += p.mass; v += p.velocity * p.mass; f += p.force; tq += p.torque; p.force = p.torque = Vector3.zero; }
				v = v / mass + (f / mass + (b.useGravity ? gravity : Vector3.zero)) * dt;
				v *= Mathf.Max(0f, 1f - b.drag * dt);
				// Torque becomes angular velocity by dividing by mass here, as AddTorque also does
				// for impulses, where Unity uses the body's inertia tensor.
				Vector3 w = (b.angularVelocity + tq / mass * dt) * Mathf.Max(0f, 1f - b.angularDrag * dt);
				if (w.magnitude > b.maxAngularVelocity) w = w.normalized * b.maxAngularVelocity;
				if (!shapes.TryGetValue(b, out var own)) own = none;
				Vector3 pos = b.transform.position;
				float minSize = 1f;
				foreach (var c in own) if (!c.isTrigger) minSize = Mathf.Min(minSize, c.MinExtent());
				int steps = Mathf.Clamp(Mathf.CeilToInt(v.magnitude * dt / Mathf.Max(0.05f, minSize)), 1, 16);
				for (int s = 0; s < steps; s++)
				{
					pos += v * (dt / steps);
					b.transform.position = pos;
					foreach (var c in own)
					{
						if (c.isTrigger) continue;
						foreach (var o in live)
						{
							if (o.isTrigger || owner.TryGetValue(o, out var ob) && (ob == b || !ob.isKinematic)) continue;
							if (!Contact(c, o, out Vector3 n, out float depth)) continue;
							float vn = Vector3.Dot(v, n);
							if (depth > 0) { pos += n * depth; b.transform.position = pos; }
							if (touchingNow.Add((c, o)) && !touching.Contains((c, o))) messages.Add((c, o, false));
							if (vn < 0)
								v -= n * vn * (-vn < BounceThreshold ? 1f : 1f + (c.sharedMaterial?.bounciness ?? 0f) * 0.5f + (o.sharedMaterial?.bounciness ?? 0f) * 0.5f);
						}
					}
				}
				foreach (var p in parts[b]) p.velocity = v;
				b.angularVelocity = w;
				float angle = w.magnitude * dt * Mathf.Rad2Deg;
				if (angle > 0) b.transform.rotation = Quaternion.AngleAxis(angle, w) * b.transform.rotation;
			}
			// triggers: colliders of bodies against trigger colliders, trigger colliders of bodies against any collider
			var triggers = live.FindAll(c => c.isTrigger);
			if (triggers.Count > 0)
				foreach (var kv in shapes)
					foreach (var c in kv.Value)
						foreach (var o in c.isTrigger ? live : triggers)
						{
							owner.TryGetValue(o, out var ob);
							if (ob == kv.Key || ob != null && touchingNow.Contains((o, c))) continue;
							if (Contact(c, o, out _, out _) && touchingNow.Add((c, o)) && !touching.Contains((c, o)) && !touching.Contains((o, c)))
								messages.Add((c, o, true));
						}
			var t0 = touching; touching = touchingNow; touchingNow = t0;
			foreach (var m in messages)
			{
				var selfGo = m.self.attachedRigidbody?.gameObject ?? m.self.gameObject;
				var otherGo = m.other.attachedRigidbody?.gameObject ?? m.other.gameObject;
				if (m.trigger)
				{
					selfGo.SendMessage("OnTriggerEnter", m.other, SendMessageOptions.DontRequireReceiver);
					otherGo.SendMessage("OnTriggerEnter", m.self, SendMessageOptions.DontRequireReceiver);
					continue;
				}
				selfGo.SendMessage("OnCollisionEnter", new Collision(m.other), SendMessageOptions.DontRequireReceiver);
				otherGo.SendMessage("OnCollisionEnter", new Collision(m.self), SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>Contact of collider a with b (spheres exact, a sphere against an oriented box, anything else as world bounds); n points from b to a.</summary>
		static bool Contact(Collider a, Collider b, out Vector3 n, out float depth)
		{
			n = Vector3.up; depth = 0;
			var sa = a as SphereCollider;
			var sb = b as SphereCollider;
			if (sa != null && sb != null)
			{
				Vector3 d = sa.WorldCenter - sb.WorldCenter;
				float r = sa.WorldRadius + sb.WorldRadius, m = d.magnitude;
				if (m > r + ContactOffset) return false;
				n = m > 1e-6f ? d / m : Vector3.up; depth = Mathf.Max(0, r - m);
				return true;
			}
			if (sa != null || sb != null)
			{
				var s = sa ?? sb;
				var box = sa != null ? b : a;
				box.Box(out Vector3 c, out Quaternion q, out Vector3 e);
				Vector3 l = Quaternion.Inverse(q) * (s.WorldCenter - c);
				Vector3 cl = Vector3.Max(-e, Vector3.Min(e, l));
				float r = s.WorldRadius;
				if (cl == l)
				{
					// centre inside the box: leave through the nearest face
					Vector3 gap = e - new Vector3(Mathf.Abs(l.x), Mathf.Abs(l.y), Mathf.Abs(l.z));
					int ax = gap.x < gap.y ? (gap.x < gap.z ? 0 : 2) : (gap.y < gap.z ? 1 : 2);
					Vector3 ln = Vector3.zero;
					ln[ax] = l[ax] >= 0 ? 1 : -1;
					n = q * ln; depth = gap[ax] + r;
				}
				else
				{
					Vector3 d = l - cl;
					float m = d.magnitude;
					if (m > r + ContactOffset) return false;
					n = q * (d / m); depth = Mathf.Max(0, r - m);
				}
				if (sa == null) n = -n;
				return true;
			}
			// Pairs without a sphere are tested here as overlapping world bounds, so a rotated box
			// collides as the box around it, while Unity tests the shapes themselves.
			Bounds ba = a.bounds, bb = b.bounds;
			Vector3 lo = Vector3.Max(ba.min, bb.min), hi = Vector3.Min(ba.max, bb.max), o = hi - lo;
			if (o.x < -ContactOffset || o.y < -ContactOffset || o.z < -ContactOffset) return false;
			int i = o.x < o.y ? (o.x < o.z ? 0 : 2) : (o.y < o.z ? 1 : 2);
			Vector3 dn = Vector3.zero;
			dn[i] = ba.center[i] >= bb.center[i] ? 1 : -1;
			n = dn; depth = Mathf.Max(0, o[i]);
			return true;
		}
	}

	/// <summary>A body moved by the fixed step unless kinematic; its position is its Transform's.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
		public bool useGravity = true, isKinematic;
		[NonSerialized] internal Vector3 force, torque;
		public Rigidbody() { Physics.bodies.Add(this); }

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: force += f; break;
				case ForceMode.Acceleration: force += f * mass; break;
				case ForceMode.Impulse: velocity += f / mass; break;
				default: velocity += f; break;
			}
		}
		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);
		public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: torque += t; break;
				case ForceMode.Acceleration: torque += t * mass; break;
				case ForceMode.Impulse: angularVelocity += t / mass; break;
				default: angularVelocity += t; break;
			}
		}

		/// <summary>The outermost non-kinematic body above this one: jointed parts (a ragdoll) move with it.</summary>
		internal Rigidbody Root()
		{
			var r = this;
			for (var t = transform.parent; t != null; t = t.parent)
			{
				var b = t.GetComponent<Rigidbody>();
				if (b != null && !b.isKinematic) r = b;
			}
			return r;
		}
	}
}
