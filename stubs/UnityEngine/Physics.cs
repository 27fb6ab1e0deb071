// Stand-in for the Unity engine (not the engine itself): scene queries, the rigidbody step, contacts and trigger events.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	// A collider's world shape: a core (point, segment or oriented box) grown by a radius.
	internal struct Shape {
		public int kind; // 0 sphere, 1 capsule, 2 box
		public Vector3 c, a, b, u0, u1, u2, h;
		public float r;

		public static Shape Sphere(Vector3 c, float r) { return new Shape { kind = 0, c = c, a = c, b = c, r = r }; }
		public static Shape Capsule(Vector3 a, Vector3 b, float r) { return new Shape { kind = 1, c = (a + b) * 0.5f, a = a, b = b, r = r }; }
		public static Shape Box(Vector3 c, Quaternion q, Vector3 h) {
			return new Shape { kind = 2, c = c, u0 = q * Vector3.right, u1 = q * Vector3.up, u2 = q * Vector3.forward, h = h };
		}
		public Shape Moved(Vector3 d) { Shape s = this; s.c += d; s.a += d; s.b += d; return s; }
		public Vector3 Axis(int i) { return i == 0 ? u0 : i == 1 ? u1 : u2; }
		public Vector3 Local(Vector3 p) { Vector3 d = p - c; return new Vector3(Vector3.Dot(d, u0), Vector3.Dot(d, u1), Vector3.Dot(d, u2)); }

		// The nearest point of the core to p.
		public Vector3 Core(Vector3 p) {
			if(kind == 0) return c;
			if(kind == 1) {
				Vector3 ab = b - a;
				float l2 = ab.sqrMagnitude;
				return l2 < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l2);
			}
			Vector3 l = Local(p);
			return c + u0 * Mathf.Clamp(l.x, -h.x, h.x) + u1 * Mathf.Clamp(l.y, -h.y, h.y) + u2 * Mathf.Clamp(l.z, -h.z, h.z);
		}
		// Distance from p to the surface, negative inside.
		public float SignedDistance(Vector3 p) {
			if(kind != 2) return (p - Core(p)).magnitude - r;
			Vector3 l = Local(p);
			float qx = Math.Abs(l.x) - h.x, qy = Math.Abs(l.y) - h.y, qz = Math.Abs(l.z) - h.z;
			float outside = new Vector3(Math.Max(qx, 0f), Math.Max(qy, 0f), Math.Max(qz, 0f)).magnitude;
			return outside + Math.Min(Math.Max(qx, Math.Max(qy, qz)), 0f);
		}
		// Outward normal at (or near) a surface point.
		public Vector3 Normal(Vector3 p) {
			Vector3 v = p - Core(p);
			if(v.sqrMagnitude > 1e-10f) return v.normalized;
			if(kind != 2) return Vector3.up;
			Vector3 l = Local(p);
			float qx = Math.Abs(l.x) - h.x, qy = Math.Abs(l.y) - h.y, qz = Math.Abs(l.z) - h.z;
			int i = qx >= qy && qx >= qz ? 0 : qy >= qz ? 1 : 2;
			float s = i == 0 ? l.x : i == 1 ? l.y : l.z;
			return Axis(i) * (s < 0f ? -1f : 1f);
		}
		// Lowest value of dot(x - o, n) over the core's points.
		public float MinAlong(Vector3 n, Vector3 o) {
			if(kind == 0) return Vector3.Dot(c - o, n);
			if(kind == 1) return Math.Min(Vector3.Dot(a - o, n), Vector3.Dot(b - o, n));
			return Vector3.Dot(c - o, n) - Extent(n);
		}
		public float Extent(Vector3 n) {
			return h.x * Math.Abs(Vector3.Dot(u0, n)) + h.y * Math.Abs(Vector3.Dot(u1, n)) + h.z * Math.Abs(Vector3.Dot(u2, n));
		}
	}

	public static class Physics {
		const int DefaultRaycastLayers = ~(1 << 2);
		const float ContactSlop = 0.01f, Friction = 0.6f;
		static readonly Vector3 s_DefaultGravity = new Vector3(0f, -9.81f, 0f);
		public static Vector3 gravity { get; set; } = s_DefaultGravity;

		// ---- Geometry ----

		internal static Bounds AABB(Shape s) {
			Vector3 e = s.kind == 2
				? new Vector3(s.Extent(Vector3.right), s.Extent(Vector3.up), s.Extent(Vector3.forward))
				: new Vector3(Math.Abs(s.b.x - s.a.x), Math.Abs(s.b.y - s.a.y), Math.Abs(s.b.z - s.a.z)) * 0.5f + Vector3.one * s.r;
			return new Bounds(s.c, e * 2f);
		}

		// Overlap depth of a and b (negative: the gap between them), with the normal pointing from b to a
		// and a point on b's surface.
		internal static float Penetrate(Shape a, Shape b, out Vector3 n, out Vector3 point) {
			if(a.kind == 2 && b.kind == 2) return BoxBox(a, b, out n, out point);
			if(a.kind == 2) {
				float d = Penetrate(b, a, out Vector3 nb, out Vector3 pa);
				n = -nb;
				point = pa - nb * d;
				return d;
			}
			// Alternate nearest points between the two convex cores.
			Vector3 qa = a.Core(b.c), qb = b.Core(qa);
			for(int i = 0; i < 16; i++) {
				Vector3 na = a.Core(qb);
				if((na - qa).sqrMagnitude < 1e-12f) break;
				qa = na; qb = b.Core(qa);
			}
			float dist = (qa - qb).magnitude;
			if(dist > 1e-6f) {
				n = (qa - qb) / dist;
				point = qb + n * b.r;
				return a.r + b.r - dist;
			}
			if(b.kind != 2) { n = Vector3.up; point = qb + n * b.r; return a.r + b.r; }
			// The core of a reaches into the box: leave through the face needing the least push.
			float best = float.MaxValue, face = 0f;
			n = Vector3.up;
			for(int i = 0; i < 6; i++) {
				Vector3 f = b.Axis(i % 3) * (i < 3 ? 1f : -1f);
				float hf = i % 3 == 0 ? b.h.x : i % 3 == 1 ? b.h.y : b.h.z;
				float d = hf + a.r - a.MinAlong(f, b.c);
				if(d < best) { best = d; n = f; face = hf; }
			}
			point = qb + n * (face - Vector3.Dot(qb - b.c, n));
			return best;
		}

		static float BoxBox(Shape a, Shape b, out Vector3 n, out Vector3 point) {
			float best = float.MaxValue;
			n = Vector3.up;
			Vector3 d = a.c - b.c;
			for(int i = 0; i < 15; i++) {
				Vector3 l = i < 3 ? a.Axis(i) : i < 6 ? b.Axis(i - 3) : Vector3.Cross(a.Axis((i - 6) / 3), b.Axis((i - 6) % 3));
				float m = l.magnitude;
				if(m < 1e-5f) continue;
				l /= m;
				float along = Vector3.Dot(d, l), o = a.Extent(l) + b.Extent(l) - Math.Abs(along);
				// Face axes win small ties, so resting boxes get clean normals.
				if(o < best - (i < 6 ? 0f : 1e-4f)) { best = o; n = along >= 0f ? l : -l; }
			}
			point = b.Core(a.c);
			return best;
		}

		// Where a ray meets the shape grown by s: t >= 0 along the unit direction d. An origin inside
		// the shape is no hit; one on a box's face counts at distance 0 when the ray goes in.
		static bool RayShape(Shape sh, Vector3 o, Vector3 d, float s, out float t) {
			t = 0f;
			float sd = sh.SignedDistance(o) - s;
			if(sd < -1e-4f) return false;
			if(sd <= 1e-4f) return (sh.kind == 2 || s > 0f) && sh.SignedDistance(o + d * 1e-3f) - s < sd - 1e-7f;
			if(sh.kind == 0) return RaySphere(sh.c, sh.r + s, o, d, out t, out _);
			if(sh.kind == 1) {
				float R = sh.r + s, t0 = float.MaxValue;
				if(RaySphere(sh.a, R, o, d, out float ta, out _)) t0 = ta;
				if(RaySphere(sh.b, R, o, d, out float tb, out _)) t0 = Math.Min(t0, tb);
				Vector3 ax = sh.b - sh.a;
				float len = ax.magnitude;
				if(len > 1e-6f) {
					ax /= len;
					Vector3 oc = o - sh.a, dp = d - ax * Vector3.Dot(d, ax), op = oc - ax * Vector3.Dot(oc, ax);
					float A = dp.sqrMagnitude, B = Vector3.Dot(op, dp), C = op.sqrMagnitude - R * R, disc = B * B - A * C;
					if(A > 1e-12f && disc >= 0f) {
						float tc = (-B - (float)Math.Sqrt(disc)) / A, along = Vector3.Dot(oc, ax) + tc * Vector3.Dot(d, ax);
						if(tc >= 0f && along >= 0f && along <= len) t0 = Math.Min(t0, tc);
					}
				}
				t = t0;
				return t0 < float.MaxValue;
			}
			// Box: the slab test on the box grown by s, then (for a sweep) march to its rounded corners.
			float tin = 0f, tout = float.MaxValue;
			Vector3 lo = sh.Local(o);
			for(int i = 0; i < 3; i++) {
				Vector3 u = sh.Axis(i);
				float od = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, dd = Vector3.Dot(d, u), hh = (i == 0 ? sh.h.x : i == 1 ? sh.h.y : sh.h.z) + s;
				if(Math.Abs(dd) < 1e-9f) { if(Math.Abs(od) > hh) return false; continue; }
				float t1 = (-hh - od) / dd, t2 = (hh - od) / dd;
				if(t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				tin = Math.Max(tin, t1); tout = Math.Min(tout, t2);
				if(tin > tout) return false;
			}
			t = tin;
			if(s <= 0f) return true;
			for(int i = 0; i < 64 && t <= tout; i++) {
				float step = sh.SignedDistance(o + d * t) - s;
				if(step < 1e-5f) return true;
				t += step;
			}
			return false;
		}

		static bool RaySphere(Vector3 c, float r, Vector3 o, Vector3 d, out float t, out float tFar) {
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - r * r);
			t = tFar = 0f;
			if(disc < 0f) return false;
			float q = (float)Math.Sqrt(disc);
			t = -b - q; tFar = -b + q;
			if(tFar < 0f) return false;
			t = Math.Max(t, 0f);
			return true;
		}

		// ---- Queries: every enabled collider on an active object, triggers included ----

		static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int mask, bool all) {
			var hits = new List<RaycastHit>();
			float m = direction.magnitude;
			if(m < 1e-9f) return hits;
			Vector3 d = direction / m;
			foreach(Collider c in Engine.ActiveComponents<Collider>()) {
				if(!c.enabled || (mask & (1 << c.gameObject.layer)) == 0) continue;
				Shape sh = c.GetShape();
				if(!RayShape(sh, origin, d, radius, out float t) || t > maxDistance) {
					// SphereCastAll reports what the sphere overlaps at its start: distance 0, zero point.
					if(all && radius > 0f && sh.SignedDistance(origin) < radius) hits.Add(new RaycastHit { normal = -d, collider = c });
					continue;
				}
				Vector3 x = origin + d * t, n = sh.Normal(x);
				if(sh.kind == 2 && radius <= 0f) n = sh.Normal(sh.Core(x));
				var hit = new RaycastHit { point = radius > 0f ? x - n * radius : x, normal = n, distance = t, collider = c };
				if(all || hits.Count == 0) hits.Add(hit);
				else if(t < hits[0].distance) hits[0] = hit;
			}
			return hits;
		}
		static bool First(List<RaycastHit> hits, out RaycastHit hit) {
			hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) {
			return Raycast(origin, direction, maxDistance, DefaultRaycastLayers);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
			return Cast(origin, 0f, direction, maxDistance, layerMask, false).Count > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			return First(Cast(origin, 0f, direction, maxDistance, layerMask, false), out hitInfo);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			return First(Cast(origin, radius, direction, maxDistance, layerMask, false), out hitInfo);
		}
		public static bool SphereCast(Ray ray, float radius, float maxDistance, int layerMask) {
			return Cast(ray.origin, radius, ray.direction, maxDistance, layerMask, false).Count > 0;
		}
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo) {
			return SphereCast(ray.origin, radius, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance) {
			return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask);
		}
		// Colliders the sphere already overlaps where it starts come first at distance 0.
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask) {
			return Cast(origin, radius, direction, maxDistance, layerMask, true).ToArray();
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) {
			var found = new List<Collider>();
			foreach(Collider c in Engine.ActiveComponents<Collider>())
				if(c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.GetShape().SignedDistance(position) <= radius)
					found.Add(c);
			return found.ToArray();
		}

		// ---- Simulation ----

		struct Pair : IEquatable<Pair> {
			public Collider a, b;
			public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
			public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
			public override bool Equals(object o) { return o is Pair p && Equals(p); }
			public override int GetHashCode() { return a.GetInstanceID() * 7919 + b.GetInstanceID(); }
		}
		static List<Pair> s_Triggers = new List<Pair>();
		static HashSet<Pair> s_Contacts = new HashSet<Pair>();

		internal static void ResetState() {
			s_Triggers = new List<Pair>();
			s_Contacts = new HashSet<Pair>();
			gravity = s_DefaultGravity;
		}

		static bool Dynamic(Rigidbody rb) { return rb != null && !rb.isKinematic && rb.detectCollisions; }
		/// <summary>
		/// Colliders where one's transform sits under the other's are never tested against each
		/// other here, even when each has its own body; Unity skips only colliders that share a
		/// rigidbody or that are set to ignore each other.
		/// </summary>
		static bool Related(Collider x, Collider y) {
			Rigidbody rx = x.attachedRigidbody;
			return x.transform.IsChildOf(y.transform) || y.transform.IsChildOf(x.transform) || (rx != null && rx == y.attachedRigidbody);
		}
		// A message to the collider's object and, when its body sits on another object, to that one too.
		static void Send(Collider to, string message, object arg) {
			to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = to.attachedRigidbody;
			if(rb != null && rb.gameObject != to.gameObject) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Simulate(float dt) {
			if(dt <= 0f) return;
			foreach(Rigidbody rb in Engine.ActiveComponents<Rigidbody>()) {
				if(rb.isKinematic || rb.m_Sleeping) { rb.m_Accel = rb.m_AngularAccel = Vector3.zero; continue; }
				Vector3 v = rb.velocity + (rb.m_Accel + (rb.useGravity ? gravity : Vector3.zero)) * dt;
				Vector3 w = rb.angularVelocity + rb.m_AngularAccel * dt;
				rb.m_Accel = rb.m_AngularAccel = Vector3.zero;
				rb.velocity = v * Math.Max(0f, 1f - rb.drag * dt);
				rb.angularVelocity = w * Math.Max(0f, 1f - rb.angularDrag * dt);
				Transform t = rb.transform;
				t.position += rb.velocity * dt;
				float spin = rb.angularVelocity.magnitude;
				if(spin > 1e-6f) t.rotation = Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, rb.angularVelocity / spin) * t.rotation;
			}

			List<Collider> cols = Engine.ActiveComponents<Collider>().FindAll(c => c.enabled && c.Solid);
			var touching = new HashSet<Pair>();
			var entered = new List<Pair>();
			foreach(Collider ca in cols) {
				Rigidbody ra = ca.attachedRigidbody;
				if(ca.isTrigger || !Dynamic(ra) || ra.m_Sleeping) continue;
				foreach(Collider cb in cols) {
					if(cb.isTrigger || cb == ca || Related(ca, cb)) continue;
					Rigidbody rb = cb.attachedRigidbody;
					bool both = Dynamic(rb) && !rb.m_Sleeping;
					// Two moving bodies are resolved once, by the one with the lower id.
					if(both && ra.GetInstanceID() > rb.GetInstanceID()) continue;
					Shape sa = ca.GetShape(), sb = cb.GetShape();
					if(!AABB(sa).Intersects(Grow(AABB(sb), ContactSlop))) continue;
					float depth = Penetrate(sa, sb, out Vector3 n, out _);
					if(depth < -ContactSlop) continue;
					Pair key = ca.GetInstanceID() < cb.GetInstanceID() ? new Pair(ca, cb) : new Pair(cb, ca);
					if(touching.Add(key) && !s_Contacts.Contains(key)) entered.Add(key);
					if(depth <= 0f) continue;
					if(Dynamic(rb)) rb.m_Sleeping = false;
					if(Dynamic(rb)) {
						// Split the push and cancel the closing speed by the bodies' masses.
						float ia = 1f / Math.Max(ra.mass, 1e-6f), ib = 1f / Math.Max(rb.mass, 1e-6f), sum = ia + ib;
						ra.transform.position += n * (depth * ia / sum);
						rb.transform.position -= n * (depth * ib / sum);
						float vn = Vector3.Dot(ra.velocity - rb.velocity, n);
						if(vn < 0f) { ra.velocity -= n * (vn * ia / sum); rb.velocity += n * (vn * ib / sum); }
					}
					else {
						ra.transform.position += n * depth;
						Vector3 v = ra.velocity;
						float vn = Vector3.Dot(v, n);
						if(vn < 0f) {
							Vector3 tangent = v - n * vn;
							float ts = tangent.magnitude, slow = Friction * -vn;
							ra.velocity = ts > slow ? tangent * (1f - slow / ts) : Vector3.zero;
							// Contact here only halves spin, and friction is a fixed 0.6 for every
							// pair; Unity's solver turns contact impulses into torque and takes
							// friction from the colliders' physic materials.
							ra.angularVelocity *= 0.5f;
						}
					}
				}
			}
			s_Contacts = touching;
			foreach(Pair p in entered) {
				if(p.a == null || p.b == null) continue;
				// Only OnCollisionEnter is sent, and its Collision carries just the other
				// collider; Unity also sends OnCollisionStay and OnCollisionExit, and it fills in
				// contacts and relative velocity.
				Send(p.a, "OnCollisionEnter", new Collision { collider = p.b });
				Send(p.b, "OnCollisionEnter", new Collision { collider = p.a });
			}
			Triggers();
		}

		static Bounds Grow(Bounds b, float e) { b.Expand(2f * e); return b; }

		// Trigger pairs need a body or a character controller on either side.
		static void Triggers() {
			List<Collider> cols = Engine.ActiveComponents<Collider>().FindAll(c => c.enabled && (c.attachedRigidbody == null || c.attachedRigidbody.detectCollisions));
			var shapes = new Dictionary<Collider, Shape>();
			foreach(Collider c in cols) shapes[c] = c.GetShape();
			var now = new List<Pair>();
			foreach(Collider t in cols) {
				if(!t.isTrigger) continue;
				bool tMoves = t.attachedRigidbody != null || t is CharacterController;
				foreach(Collider o in cols) {
					if(o == t || (o.isTrigger && o.GetInstanceID() < t.GetInstanceID())) continue;
					if(!tMoves && o.attachedRigidbody == null && !(o is CharacterController)) continue;
					// Only colliders of one body make no pair: a child trigger and its carrier's controller do.
					if(t.attachedRigidbody != null && t.attachedRigidbody == o.attachedRigidbody) continue;
					Shape st = shapes[t], so = shapes[o];
					if(!AABB(st).Intersects(AABB(so)) || Penetrate(st, so, out _, out _) < -1e-4f) continue;
					now.Add(new Pair(t, o));
				}
			}
			var before = new HashSet<Pair>(s_Triggers);
			var after = new HashSet<Pair>(now);
			List<Pair> old = s_Triggers;
			s_Triggers = now;
			foreach(Pair p in now) {
				if(p.a == null || p.b == null) continue;
				string m = before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter";
				Send(p.a, m, p.b);
				Send(p.b, m, p.a);
			}
			foreach(Pair p in old) {
				if(after.Contains(p)) continue;
				Send(p.a, "OnTriggerExit", p.b);
				Send(p.b, "OnTriggerExit", p.a);
			}
		}
	}
}
