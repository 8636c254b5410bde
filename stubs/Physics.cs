// Stand-in for the engine's physics: sphere and upright capsule colliders, the character controller's capsule and flat
// ground (TerrainCollider, a plane at its height); ray, sphere and overlap queries; rigidbodies with
// gravity and forces; trigger enter/exit messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider ? collider.transform : null;
		public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
	}

	public class ControllerColliderHit
	{
		public CharacterController controller;
		public Collider collider;
		public Vector3 point, normal, moveDirection;
		public float moveLength;
		public Rigidbody rigidbody => collider.attachedRigidbody;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public abstract class Collider : Component
	{
		static int ids;
		internal readonly int id = ++ids;
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		/// <summary>The shape as a segment swept by a radius (a sphere when both ends meet).</summary>
		internal abstract void Segment(out Vector3 a, out Vector3 b, out float r);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override void Segment(out Vector3 a, out Vector3 b, out float r)
		{
			a = b = transform.TransformPoint(center);
			// The radius is scaled by this transform's own localScale only, so a parent's scale is
			// ignored and negative components are not made positive. Unity uses the absolute world
			// scale.
			var s = transform.localScale;
			r = radius * Math.Max(s.x, Math.Max(s.y, s.z));
		}
	}

	/// <summary>An upright capsule (its direction is always the y axis).</summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		internal override void Segment(out Vector3 a, out Vector3 b, out float r)
		{
			var p = transform.TransformPoint(center);
			// Height and radius are used unscaled by the transform, unlike Unity, which scales the
			// capsule with the object.
			float half = Math.Max(height / 2 - radius, 0);
			a = p - Vector3.up * half; b = p + Vector3.up * half; r = radius;
		}
	}

	/// <summary>Flat ground: a horizontal plane at the object's height.</summary>
	public class TerrainCollider : Collider
	{
		internal float height => transform.position.y;
		internal override void Segment(out Vector3 a, out Vector3 b, out float r) => throw new NotSupportedException();
	}

	public class CharacterController : Collider
	{
		public Vector3 center = new Vector3(0, 1, 0);
		public float height = 2f;
		public float radius = 0.5f;
		[NonSerialized] Vector3 _velocity;
		[NonSerialized] bool grounded;
		public Vector3 velocity => _velocity;
		public bool isGrounded => grounded;

		internal override void Segment(out Vector3 a, out Vector3 b, out float r)
		{
			var p = transform.position + center;
			float half = Math.Max(height / 2 - radius, 0);
			a = p - Vector3.up * half; b = p + Vector3.up * half; r = radius;
		}

		public CollisionFlags Move(Vector3 motion)
		{
			var start = transform.position;
			// The controller is moved the whole way first and only then pushed out of whatever it
			// overlaps. Unity's Move sweeps and slides instead, so a fast move here can pass
			// through a thin collider, and there is no step offset, slope limit or skin width.
			transform.position = start + motion;
			var flags = CollisionFlags.None;
			foreach (var other in Physics.Colliders().Where(c => !c.isTrigger && c != this && c.transform.root != transform.root && !Physics.Ignored(this, c)).ToArray())
			{
				if (other is TerrainCollider ground)
				{
					float bottom = transform.position.y + center.y - height / 2;
					if (bottom < ground.height) transform.position += Vector3.up * (ground.height - bottom);
					if (bottom <= ground.height + 0.01f) flags |= CollisionFlags.Below;
					continue;
				}
				Segment(out var a, out var b, out var r);
				other.Segment(out var c, out var d, out var r2);
				float dist = Physics.SegmentDistance(a, b, c, d, out var mine, out var theirs);
				if (dist >= r + r2) continue;
				var normal = (mine - theirs).normalized;
				if (normal == Vector3.zero) normal = -motion.normalized;
				transform.position += normal * (r + r2 - dist);
				flags |= normal.y > 0.7f ? CollisionFlags.Below : normal.y < -0.7f ? CollisionFlags.Above : CollisionFlags.Sides;
				SendMessage("OnControllerColliderHit", new ControllerColliderHit
				{
					controller = this, collider = other, point = theirs + normal * r2, normal = normal,
					moveDirection = motion.normalized, moveLength = motion.magnitude
				}, SendMessageOptions.DontRequireReceiver);
			}
			grounded = (flags & CollisionFlags.Below) != 0;
			if (Time.deltaTime > 0) _velocity = (transform.position - start) / Time.deltaTime;
			return flags;
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public bool useGravity = true;
		public bool isKinematic;
		[NonSerialized] public Vector3 velocity;
		public Vector3 position { get => transform.position; set => transform.position = value; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		/// <summary>
		/// The position is ignored, so no torque results, unlike Unity, where an off-centre force
		/// also spins the body.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);
		/// <summary>
		/// upwardsModifier is ignored here; Unity uses it to shift the effective explosion point
		/// downward so that objects are thrown upward.
		/// </summary>
		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
		{
			var d = transform.position - position;
			float falloff = radius > 0 ? 1 - d.magnitude / radius : 1;
			if (falloff > 0) AddForce(d.normalized * force * falloff, mode);
		}

		/// <summary>
		/// Bodies here meet only the flat ground planes and pass through spheres, capsules and
		/// controllers. They never rotate, and the only damping is the fixed ground friction; mass
		/// and drag play no part in the step.
		/// </summary>
		internal void Step(float dt)
		{
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			transform.position += velocity * dt;
			var sphere = GetComponent<SphereCollider>();
			foreach (var ground in Physics.Colliders().OfType<TerrainCollider>())
			{
				float bottom = transform.position.y - (sphere ? sphere.radius : 0);
				if (bottom > ground.height) continue;
				transform.position += Vector3.up * (ground.height - bottom);
				velocity = new Vector3(velocity.x, Math.Max(velocity.y, 0), velocity.z) ;
				// ground friction
				velocity = new Vector3(velocity.x * Math.Max(0, 1 - 4 * dt), velocity.y, velocity.z * Math.Max(0, 1 - 4 * dt));
			}
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		static Dictionary<(int, int), (Collider, Collider)> touching = new Dictionary<(int, int), (Collider, Collider)>();

		static (int, int) Key(Collider a, Collider b) => a.id < b.id ? (a.id, b.id) : (b.id, a.id);
		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
		{
			if (ignore) ignored.Add(Key(a, b)); else ignored.Remove(Key(a, b));
		}
		internal static bool Ignored(Collider a, Collider b) => ignored.Contains(Key(a, b));
		internal static IEnumerable<Collider> Colliders() => Engine.Active<Collider>().Where(c => c.enabled);
		internal static void Reset() { ignored.Clear(); touching.Clear(); }

		/// <summary>
		/// A layerMask of -1 takes in every layer, whereas Unity's default skips the Ignore Raycast
		/// layer.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1, QueryTriggerInteraction query = QueryTriggerInteraction.UseGlobal)
			=> Cast(ray, 0, out hitInfo, maxDistance, layerMask, query);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1, QueryTriggerInteraction query = QueryTriggerInteraction.UseGlobal)
			=> Cast(new Ray(origin, direction), 0, out hitInfo, maxDistance, layerMask, query);
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1, QueryTriggerInteraction query = QueryTriggerInteraction.UseGlobal)
			=> Cast(ray, radius, out hitInfo, maxDistance, layerMask, query);

		static IEnumerable<Collider> Query(int layerMask, QueryTriggerInteraction query) =>
			Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && query == QueryTriggerInteraction.Ignore));

		/// <summary>A ray swept by a radius; shapes that already hold the ray's origin are not hit.</summary>
		static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query)
		{
			hitInfo = default;
			float best = maxDistance;
			foreach (var c in Query(layerMask, query))
			{
				float t; Vector3 normal;
				if (c is TerrainCollider ground)
				{
					float h = ground.height + radius;
					if (ray.direction.y >= 0 || ray.origin.y <= h) continue;
					t = (ray.origin.y - h) / -ray.direction.y;
					normal = Vector3.up;
				}
				else
				{
					c.Segment(out var a, out var b, out var r);
					if (!RayCapsule(ray.origin, ray.direction, a, b, r + radius, out t)) continue;
					var p = ray.GetPoint(t);
					SegmentDistance(p, p, a, b, out _, out var q);
					normal = (p - q).normalized;
				}
				if (t > best) continue;
				best = t;
				hitInfo = new RaycastHit { distance = t, normal = normal, point = ray.GetPoint(t) - normal * radius, collider = c };
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1, QueryTriggerInteraction query = QueryTriggerInteraction.UseGlobal)
			=> Query(layerMask, query).Where(c => c is TerrainCollider g ? position.y - radius <= g.height : Overlaps(c, position, position, radius)).ToArray();

		static bool Overlaps(Collider c, Vector3 a, Vector3 b, float r)
		{
			c.Segment(out var c1, out var c2, out var r2);
			return SegmentDistance(a, b, c1, c2, out _, out _) <= r + r2;
		}

		internal static void Step(float dt)
		{
			foreach (var body in Engine.Active<Rigidbody>().ToArray()) body.Step(dt);
			var colliders = Colliders().Where(c => !(c is TerrainCollider)).ToArray();
			var now = new Dictionary<(int, int), (Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					// Trigger pairs are reported whether or not either collider has a rigidbody,
					// whereas Unity needs a rigidbody on at least one of them.
					if (!a.isTrigger && !b.isTrigger || a.transform.root == b.transform.root || Ignored(a, b)) continue;
					b.Segment(out var p, out var q, out var r);
					if (Overlaps(a, p, q, r)) now[Key(a, b)] = (a, b);
				}
			// Only enter and exit are sent; there is no OnTriggerStay, which Unity sends every
			// physics step while a pair keeps touching.
			foreach (var pair in now.Where(p => !touching.ContainsKey(p.Key)).ToArray()) Send("OnTriggerEnter", pair.Value);
			foreach (var pair in touching.Where(p => !now.ContainsKey(p.Key)).ToArray())
				if (Colliders().Contains(pair.Value.Item1) && Colliders().Contains(pair.Value.Item2)) Send("OnTriggerExit", pair.Value);
			touching = now;
		}

		/// <summary>To each collider's object and, where it differs, to its rigidbody's object.</summary>
		static void Send(string message, (Collider a, Collider b) pair)
		{
			foreach (var (to, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
			{
				to.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
				var body = to.attachedRigidbody;
				if (body && body.gameObject != to.gameObject) body.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			}
		}

		static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t)
		{
			t = 0;
			if (SegmentDistance(o, o, a, b, out _, out _) <= r) return false;
			Vector3 ba = b - a, oa = o - a;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
			if (baba > 1e-8f)
			{
				float k2 = baba - bard * bard, k1 = baba * Vector3.Dot(oa, d) - baoa * bard, k0 = baba * oa.sqrMagnitude - baoa * baoa - r * r * baba;
				float h = k1 * k1 - k2 * k0;
				if (h >= 0 && k2 > 1e-8f)
				{
					t = (-k1 - (float)Math.Sqrt(h)) / k2;
					float y = baoa + t * bard;
					if (y > 0 && y < baba) return t >= 0;
				}
			}
			// the end caps: the sphere at whichever end the ray meets
			bool hit = false; float best = float.MaxValue;
			foreach (var end in new[] { a, b })
			{
				Vector3 oc = o - end;
				float bb = Vector3.Dot(d, oc), h = bb * bb - (oc.sqrMagnitude - r * r);
				if (h < 0) continue;
				float s = -bb - (float)Math.Sqrt(h);
				if (s >= 0 && s < best) { best = s; hit = true; }
			}
			t = best;
			return hit;
		}

		/// <summary>Distance between segments p1-q1 and p2-q2, with the closest point on each.</summary>
		internal static float SegmentDistance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s, t;
			if (a <= 1e-8f && e <= 1e-8f) { s = t = 0; }
			else if (a <= 1e-8f) { s = 0; t = Mathf.Clamp01(f / e); }
			else
			{
				float c = Vector3.Dot(d1, r);
				if (e <= 1e-8f) { t = 0; s = Mathf.Clamp01(-c / a); }
				else
				{
					float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
					s = denom > 1e-8f ? Mathf.Clamp01((b * f - c * e) / denom) : 0;
					t = (b * s + f) / e;
					if (t < 0) { t = 0; s = Mathf.Clamp01(-c / a); }
					else if (t > 1) { t = 1; s = Mathf.Clamp01((b - c) / a); }
				}
			}
			c1 = p1 + d1 * s; c2 = p2 + d2 * t;
			return (c1 - c2).magnitude;
		}
	}
}
