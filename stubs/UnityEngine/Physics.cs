// Stand-in for the Unity 5 engine API (UnityEngine): Rigidbody, colliders (axis-aligned boxes), triggers, Physics queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public Vector3 centerOfMass { get; set; }

		/// <summary>
		/// Only drag and the freeze flags act on the body here. No gravity is added, and nothing
		/// stops the body passing through other colliders. In Unity, a non-kinematic body with
		/// default settings falls under gravity and is pushed out of solid colliders.
		/// </summary>
		internal void Integrate(float dt)
		{
			RigidbodyConstraints c = constraints;
			Vector3 v = velocity * (1f - Math.Min(dt * drag, 1f));
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			velocity = v;
			Vector3 w = angularVelocity * (1f - Math.Min(dt * angularDrag, 1f));
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
			if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
			angularVelocity = w;
			transform.position += v * dt;
			float a = w.magnitude;
			if (a > 1e-7f) transform.rotation = Quaternion.AngleAxis(a * dt * Mathf.Rad2Deg, w / a) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		internal bool live => enabled && !destroyed && gameObject.live;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		// the world-axis-aligned box around the (scaled, rotated) collider box
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 e = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
				Quaternion q = transform.rotation;
				Vector3 ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward;
				var w = new Vector3(
					Math.Abs(ax.x) * e.x + Math.Abs(ay.x) * e.y + Math.Abs(az.x) * e.z,
					Math.Abs(ax.y) * e.x + Math.Abs(ay.y) * e.y + Math.Abs(az.y) * e.z,
					Math.Abs(ax.z) * e.x + Math.Abs(ay.z) * e.y + Math.Abs(az.z) * e.z);
				return new Bounds(transform.TransformPoint(center), w * 2f);
			}
		}
	}

	public class Collision { }

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
		public Transform transform
		{
			get { Rigidbody r = rigidbody; return r != null ? r.transform : collider != null ? collider.transform : null; }
		}
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		internal static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

		public static void IgnoreCollision(Collider collider1, Collider collider2) => IgnoreCollision(collider1, collider2, true);
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (ignore) { ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1)); }
			else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
		}

		static IEnumerable<Collider> Live() => EngineLoop.components.OfType<Collider>().Where(c => c.live).ToArray();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity);
		/// <summary>
		/// Each collider is tested by its world axis-aligned bounds, so a rotated box is hit over a
		/// larger space than in Unity, which tests the collider's own shape.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			bool hit = false;
			foreach (Collider c in Live())
			{
				if (!c.bounds.RayHit(ray, out float d) || d > best) continue;
				best = d; hit = true;
				hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
			}
			return hit;
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
		{
			var box = new Bounds(center, halfExtents * 2f);
			return Live().Where(c => c.bounds.Intersects(box)).ToArray();
		}
		public static bool CheckBox(Vector3 center, Vector3 halfExtents) => OverlapBox(center, halfExtents).Length > 0;

		// one physics step: bodies move by their velocities, then bodies entering trigger boxes get OnTriggerEnter
		internal static void Simulate(float dt)
		{
			var all = new List<Collider>();
			foreach (Component k in EngineLoop.components)
				if (k is Rigidbody r && !r.isKinematic && r.gameObject.live) r.Integrate(dt);
				else if (k is Collider c && c.live) all.Add(c);
			Collider[] triggers = all.Where(c => c.isTrigger).ToArray();
			Bounds[] triggerBounds = triggers.Select(t => t.bounds).ToArray();
			Rigidbody[] triggerBodies = triggers.Select(t => t.attachedRigidbody).ToArray();
			var touching = new HashSet<(Collider, Collider)>();
			var entered = new List<(Collider, Collider)>();
			foreach (Collider c in all)
			{
				Rigidbody r = c.isTrigger ? null : c.attachedRigidbody;
				if (r == null) continue;
				Bounds cb = c.bounds;
				for (int i = 0; i < triggers.Length; i++)
				{
					Collider t = triggers[i];
					if (ReferenceEquals(triggerBodies[i], r) || !cb.Intersects(triggerBounds[i]) || ignored.Contains((c, t))) continue;
					touching.Add((c, t));
					if (!overlaps.Contains((c, t))) entered.Add((c, t));
				}
			}
			overlaps = touching;
			foreach ((Collider c, Collider t) in entered)
			{
				if (!t.live || !c.live) continue;
				GameObject body = c.attachedRigidbody.gameObject;
				EngineLoop.SendTrigger(body, t);
				if (c.gameObject != body) EngineLoop.SendTrigger(c.gameObject, t);
				EngineLoop.SendTrigger(t.gameObject, c);
			}
		}
	}
}
