// Stands in for the Unity engine: plain physics (box and sphere colliders as world bounds, rigidbodies,
// trigger and collision messages with enter/stay/exit, push-out, raycasts, layers).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool _enabled = true;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool isTrigger { get; set; }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t._parent)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null)
						return rb;
				}
				return null;
			}
		}

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// As in Unity, a collider added to an object with a mesh takes the mesh's bounds.
		internal Bounds? MeshBounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : (Bounds?)null;
			}
		}

		internal bool Live { get { return _enabled && !_destroyed && _gameObject.activeInHierarchy; } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float t;
			if (!Live || !Intersect(ray, 0f, out t) || t > distance)
				return false;
			hitInfo = new RaycastHit(this);
			return true;
		}

		// Distance along the ray to the shape grown by radius; false when the ray starts inside.
		internal virtual bool Intersect(Ray ray, float radius, out float distance)
		{
			return Physics.RayBox(ray, bounds, radius, out distance);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override void OnAdded()
		{
			Bounds? b = MeshBounds;
			if (b.HasValue)
			{
				center = b.Value.center;
				size = b.Value.size;
			}
		}

		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
				Vector3 h = size * 0.5f;
				for (int i = 0; i < 8; i++)
					b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
				return b;
			}
		}

		internal override bool Intersect(Ray ray, float radius, out float distance)
		{
			// Exact for a rotated box: the ray is tested in the box's own space (a sphere cast uses the world bounds).
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 dir = toLocal.MultiplyVector(ray.direction);
			float scale = dir.magnitude;
			if (radius > 0 || scale == 0)
				return base.Intersect(ray, radius, out distance);
			Ray local = new Ray(toLocal.MultiplyPoint3x4(ray.origin), dir);
			if (!Physics.RayBox(local, new Bounds(center, size), 0, out distance))
				return false;
			distance /= scale;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override void OnAdded()
		{
			Bounds? b = MeshBounds;
			if (b.HasValue)
			{
				center = b.Value.center;
				radius = Math.Max(b.Value.extents.x, Math.Max(b.Value.extents.y, b.Value.extents.z));
			}
		}

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2f); } }

		internal override bool Intersect(Ray ray, float radius, out float distance)
		{
			distance = 0;
			float r = WorldRadius + radius;
			Vector3 m = ray.origin - WorldCenter;
			float b = Vector3.Dot(m, ray.direction);
			float c = Vector3.Dot(m, m) - r * r;
			if (c <= 0 || b > 0)
				return false;
			float disc = b * b - c;
			if (disc < 0)
				return false;
			distance = -b - (float)Math.Sqrt(disc);
			return true;
		}
	}

	public class Rigidbody : Component
	{
		[NonSerialized]
		internal Vector3? _moveTo;

		public Vector3 velocity { get; set; }
		public float drag { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public RigidbodyInterpolation interpolation { get; set; }

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		// Both modes change the velocity at once: the mass is Unity's default of 1 (nothing sets another).
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!isKinematic)
				velocity += force;
		}

		public void MovePosition(Vector3 position)
		{
			_moveTo = position;
		}
	}

	public enum ForceMode
	{
		Impulse = 1,
		VelocityChange = 2
	}

	public enum RigidbodyInterpolation
	{
		None = 0
	}

	public struct ContactPoint
	{
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public struct RaycastHit
	{
		internal RaycastHit(Collider collider)
		{
			this.collider = collider;
		}

		public Collider collider { get; private set; }
	}

	public sealed class Physics
	{
		public const int DefaultRaycastLayers = -5;
		// Pairs that touch within this distance stay in contact, so a body resting on a surface gets Stay, not Exit/Enter.
		const float ContactOffset = 0.01f;

		static readonly bool[,] _ignore = new bool[32, 32];
		static Dictionary<long, Contact> _contacts = new Dictionary<long, Contact>();

		static readonly Vector3 Gravity = new Vector3(0, -9.81f, 0);

		sealed class Contact
		{
			internal Collider A;
			internal Collider B;
			internal bool Trigger;
			internal Vector3 Normal;
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			_ignore[layer1, layer2] = ignore;
			_ignore[layer2, layer1] = ignore;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray, 0f, out hitInfo, distance, layerMask);
		}

		/// <summary>
		/// A box collider is tested here as its world bounds grown by the radius on each axis, a
		/// box with square corners, while Unity sweeps a true sphere, so hits near a box's edges
		/// and corners can differ.
		/// </summary>
		public static bool SphereCast(Ray ray, float radius, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Cast(ray, radius, out hit, distance, layerMask);
		}

		static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			float best = maxDistance;
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float t;
				if (c.Intersect(ray, radius, out t) && t <= best)
				{
					best = t;
					found = true;
					hitInfo = new RaycastHit(c);
				}
			}
			return found;
		}

		// Slab test against a box grown by radius.
		internal static bool RayBox(Ray ray, Bounds box, float radius, out float distance)
		{
			distance = 0;
			Vector3 lo = box.min - Vector3.one * radius, hi = box.max + Vector3.one * radius;
			Vector3 o = ray.origin, d = ray.direction;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1E-12f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
				if (tMin > tMax)
					return false;
			}
			if (tMin < 0)
				return false;
			distance = tMin;
			return true;
		}

		static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Engine.FindObjects(typeof(Collider)))
				if (((Collider)o).Live)
					list.Add((Collider)o);
			return list;
		}

		internal static void Simulate(float dt)
		{
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Object o in Engine.FindObjects(typeof(Rigidbody)))
				bodies.Add((Rigidbody)o);
			foreach (Rigidbody rb in bodies)
			{
				if (rb._moveTo.HasValue)
				{
					rb.transform.position = rb._moveTo.Value;
					rb._moveTo = null;
				}
				if (rb.isKinematic)
					continue;
				Vector3 v = rb.velocity + (rb.useGravity ? Gravity : Vector3.zero) * dt;
				v *= 1f / (1f + dt * rb.drag);
				rb.velocity = v;
				rb.transform.position += v * dt;
			}

			List<Collider> colliders = LiveColliders();
			Rigidbody[] owners = new Rigidbody[colliders.Count];
			for (int i = 0; i < colliders.Count; i++)
				owners[i] = colliders[i].attachedRigidbody;
			Dictionary<long, Contact> current = new Dictionary<long, Contact>();
			// Pairs need a rigidbody on one side; each pair is taken once, from its first collider with one.
			for (int i = 0; i < colliders.Count; i++)
			{
				if (owners[i] == null)
					continue;
				for (int j = 0; j < colliders.Count; j++)
				{
					if (j == i || owners[j] != null && j < i)
						continue;
					int first = Math.Min(i, j), second = Math.Max(i, j);
					Rigidbody ra = owners[first], rb = owners[second];
					if (ra == rb)
						continue;
					Collider a = colliders[first], b = colliders[second];
					if (_ignore[a.gameObject.layer, b.gameObject.layer])
						continue;
					bool trigger = a.isTrigger || b.isTrigger;
					bool dynamicA = ra != null && !ra.isKinematic, dynamicB = rb != null && !rb.isKinematic;
					if (!trigger && !dynamicA && !dynamicB)
						continue;
					Vector3 normal;
					float depth;
					if (!Overlap(a, b, out normal, out depth) || depth <= (trigger ? 0 : -ContactOffset))
						continue;
					// Overlap is undone in one step by moving the dynamic bodies apart along the
					// normal and dropping their velocity into it, with no bounce or friction,
					// while Unity's solver applies the colliders' physics materials.
					if (!trigger && depth > 0)
						PushOut(dynamicA ? ra : null, dynamicB ? rb : null, normal, depth);
					current[Key(a, b)] = new Contact { A = a, B = b, Trigger = trigger, Normal = normal };
				}
			}

			Dictionary<long, Contact> previous = _contacts;
			_contacts = current;
			foreach (KeyValuePair<long, Contact> pair in current)
				Notify(pair.Value, previous.ContainsKey(pair.Key) ? "Stay" : "Enter");
			foreach (KeyValuePair<long, Contact> pair in previous)
				if (!current.ContainsKey(pair.Key) && pair.Value.A.Live && pair.Value.B.Live)
					Notify(pair.Value, "Exit");
		}

		static long Key(Collider a, Collider b)
		{
			return ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
		}

		static void PushOut(Rigidbody a, Rigidbody b, Vector3 normal, float depth)
		{
			float share = a != null && b != null ? 0.5f : 1f;
			if (a != null)
			{
				a.transform.position += normal * depth * share;
				float vn = Vector3.Dot(a.velocity, normal);
				if (vn < 0)
					a.velocity -= normal * vn;
			}
			if (b != null)
			{
				b.transform.position -= normal * depth * share;
				float vn = Vector3.Dot(b.velocity, -normal);
				if (vn < 0)
					b.velocity += normal * vn;
			}
		}

		// The normal points from b to a; depth is how far they overlap.
		static bool Overlap(Collider a, Collider b, out Vector3 normal, out float depth)
		{
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null && sb != null)
			{
				Vector3 d = sa.WorldCenter - sb.WorldCenter;
				float dist = d.magnitude;
				normal = dist > 0 ? d / dist : Vector3.up;
				depth = sa.WorldRadius + sb.WorldRadius - dist;
				return true;
			}
			if (sa != null || sb != null)
			{
				SphereCollider s = sa ?? sb;
				Bounds box = (sa != null ? b : a).bounds;
				Vector3 c = s.WorldCenter;
				Vector3 q = box.ClosestPoint(c);
				Vector3 d = c - q;
				float dist = d.magnitude;
				if (dist > 0)
				{
					normal = d / dist;
					depth = s.WorldRadius - dist;
				}
				else
				{
					BoxDepth(new Bounds(c, Vector3.zero), box, out normal, out depth);
					depth += s.WorldRadius;
				}
				if (sb != null)
					normal = -normal;
				return true;
			}
			// Two boxes meet here as axis-aligned world bounds, so a rotated box collides as the
			// larger box enclosing it, while Unity uses the box's real orientation.
			BoxDepth(a.bounds, b.bounds, out normal, out depth);
			return true;
		}

		static void BoxDepth(Bounds a, Bounds b, out Vector3 normal, out float depth)
		{
			depth = float.PositiveInfinity;
			normal = Vector3.up;
			for (int i = 0; i < 3; i++)
			{
				float overlap = Math.Min(a.max[i] - b.min[i], b.max[i] - a.min[i]);
				if (overlap < depth)
				{
					depth = overlap;
					Vector3 n = Vector3.zero;
					n[i] = a.center[i] >= b.center[i] ? 1 : -1;
					normal = n;
				}
			}
		}

		static void Notify(Contact contact, string phase)
		{
			if (contact.Trigger)
			{
				Send(contact.A, "OnTrigger" + phase, contact.B);
				Send(contact.B, "OnTrigger" + phase, contact.A);
				return;
			}
			Send(contact.A, "OnCollision" + phase, MakeCollision(contact.B, contact.Normal));
			Send(contact.B, "OnCollision" + phase, MakeCollision(contact.A, -contact.Normal));
		}

		static Collision MakeCollision(Collider other, Vector3 normal)
		{
			// Each collision here carries one contact with only its normal set, while Unity lists
			// the actual contact points with their positions.
			ContactPoint cp = new ContactPoint { normal = normal };
			return new Collision { gameObject = other.gameObject, rigidbody = other.attachedRigidbody, contacts = new[] { cp } };
		}

		// Unity sends these to the collider's object and to its rigidbody's object, disabled scripts included.
		static void Send(Collider receiver, string message, object arg)
		{
			if (receiver._destroyed || !receiver.gameObject.activeInHierarchy)
				return;
			Engine.SendMessage(receiver.gameObject, message, arg);
			Rigidbody rb = receiver.attachedRigidbody;
			if (rb != null && rb.gameObject != receiver.gameObject)
				Engine.SendMessage(rb.gameObject, message, arg);
		}

		internal static void Reset()
		{
			Array.Clear(_ignore, 0, _ignore.Length);
			_contacts = new Dictionary<long, Contact>();
		}
	}
}
