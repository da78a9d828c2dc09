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
			Vector3 normal;
			if (!Live || !Intersect(ray, 0f, out t, out normal) || t > distance)
				return false;
			hitInfo = new RaycastHit(this, ray.GetPoint(t), normal, t);
			return true;
		}

		// Distance along the ray to the shape grown by radius; false when the ray starts inside.
		internal virtual bool Intersect(Ray ray, float radius, out float distance, out Vector3 normal)
		{
			return Physics.RayBox(ray, bounds, radius, out distance, out normal);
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

		internal override bool Intersect(Ray ray, float radius, out float distance, out Vector3 normal)
		{
			// Exact for a rotated box: the ray is tested in the box's own space (a sphere cast uses the world bounds).
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 dir = toLocal.MultiplyVector(ray.direction);
			float scale = dir.magnitude;
			if (radius > 0 || scale == 0)
				return base.Intersect(ray, radius, out distance, out normal);
			Ray local = new Ray(toLocal.MultiplyPoint3x4(ray.origin), dir);
			Vector3 localNormal;
			if (!Physics.RayBox(local, new Bounds(center, size), 0, out distance, out localNormal))
			{
				normal = Vector3.zero;
				return false;
			}
			distance /= scale;
			normal = transform.TransformDirection(localNormal).normalized;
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

		internal override bool Intersect(Ray ray, float radius, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = Vector3.zero;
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
			normal = (ray.GetPoint(distance) - WorldCenter).normalized;
			return true;
		}
	}

	public class Rigidbody : Component
	{
		[NonSerialized]
		internal Vector3 _force;
		[NonSerialized]
		internal Vector3? _moveTo;

		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public RigidbodyInterpolation interpolation { get; set; }

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic)
				return;
			switch (mode)
			{
				case ForceMode.Force: _force += force / mass; break;
				case ForceMode.Acceleration: _force += force; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		public void MovePosition(Vector3 position)
		{
			_moveTo = position;
		}
	}

	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public enum RigidbodyInterpolation
	{
		None = 0,
		Interpolate = 1,
		Extrapolate = 2
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit
	{
		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			this.collider = collider;
			this.point = point;
			this.normal = normal;
			this.distance = distance;
		}

		public Collider collider { get; private set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public sealed class Physics
	{
		public const int DefaultRaycastLayers = -5;
		// Pairs that touch within this distance stay in contact, so a body resting on a surface gets Stay, not Exit/Enter.
		const float ContactOffset = 0.01f;

		static readonly bool[,] _ignore = new bool[32, 32];
		static Dictionary<long, Contact> _contacts = new Dictionary<long, Contact>();

		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		sealed class Contact
		{
			internal Collider A;
			internal Collider B;
			internal bool Trigger;
			internal Vector3 Point;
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
				Vector3 normal;
				if (c.Intersect(ray, radius, out t, out normal) && t <= best)
				{
					best = t;
					found = true;
					hitInfo = new RaycastHit(c, ray.GetPoint(t) - normal * radius, normal, t);
				}
			}
			return found;
		}

		// Slab test against a box grown by radius.
		internal static bool RayBox(Ray ray, Bounds box, float radius, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = Vector3.zero;
			Vector3 lo = box.min - Vector3.one * radius, hi = box.max + Vector3.one * radius;
			Vector3 o = ray.origin, d = ray.direction;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1E-12f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				float s = -1;
				if (t1 > t2)
				{
					float tmp = t1;
					t1 = t2;
					t2 = tmp;
					s = 1;
				}
				if (t1 > tMin)
				{
					tMin = t1;
					axis = i;
					sign = s;
				}
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax)
					return false;
			}
			if (axis < 0 || tMin < 0)
				return false;
			distance = tMin;
			Vector3 n = Vector3.zero;
			n[axis] = sign;
			normal = n;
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
				Vector3 v = rb.velocity + (rb.useGravity ? gravity : Vector3.zero) * dt + rb._force * dt;
				rb._force = Vector3.zero;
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
					Vector3 normal, point;
					float depth;
					if (!Overlap(a, b, out normal, out point, out depth) || depth <= (trigger ? 0 : -ContactOffset))
						continue;
					if (!trigger && depth > 0)
						PushOut(dynamicA ? ra : null, dynamicB ? rb : null, normal, depth);
					current[Key(a, b)] = new Contact { A = a, B = b, Trigger = trigger, Point = point, Normal = normal };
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
		static bool Overlap(Collider a, Collider b, out Vector3 normal, out Vector3 point, out float depth)
		{
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null && sb != null)
			{
				Vector3 d = sa.WorldCenter - sb.WorldCenter;
				float dist = d.magnitude;
				normal = dist > 0 ? d / dist : Vector3.up;
				depth = sa.WorldRadius + sb.WorldRadius - dist;
				point = sb.WorldCenter + normal * sb.WorldRadius;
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
				point = q;
				if (sb != null)
					normal = -normal;
				return true;
			}
			Bounds ba = a.bounds, bb = b.bounds;
			BoxDepth(ba, bb, out normal, out depth);
			Vector3 lo = Vector3.Max(ba.min, bb.min), hi = Vector3.Min(ba.max, bb.max);
			point = (lo + hi) * 0.5f;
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
			Send(contact.A, "OnCollision" + phase, MakeCollision(contact.A, contact.B, contact.Point, contact.Normal));
			Send(contact.B, "OnCollision" + phase, MakeCollision(contact.B, contact.A, contact.Point, -contact.Normal));
		}

		static Collision MakeCollision(Collider self, Collider other, Vector3 point, Vector3 normal)
		{
			ContactPoint cp = new ContactPoint { point = point, normal = normal };
			return new Collision { collider = other, rigidbody = other.attachedRigidbody, contacts = new[] { cp } };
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
			gravity = new Vector3(0, -9.81f, 0);
		}
	}
}
