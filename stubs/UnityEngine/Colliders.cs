// Stand-in for the Unity engine (not the engine itself): colliders, the character controller, rigidbodies and the physics value types.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	/// <summary>
	/// Only Force and Impulse exist in this stub; Unity's ForceMode also has Acceleration and
	/// VelocityChange.
	/// </summary>
	public enum ForceMode { Force = 0, Impulse = 1 }

	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		// The Rigidbody on this object or its nearest parent that has one.
		public Rigidbody attachedRigidbody {
			get {
				for(Transform t = transform; t != null; t = t.parent) {
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if(rb != null) return rb;
				}
				return null;
			}
		}
		public Bounds bounds { get { return Physics.AABB(GetShape()); } }
		internal virtual Shape GetShape() { return Shape.Sphere(transform.position, 0f); }
		// Takes part in collisions and trigger events (its body or controller may switch that off).
		internal bool Solid {
			get {
				Rigidbody rb = attachedRigidbody;
				return (rb == null || rb.detectCollisions) && (!(this is CharacterController cc) || cc.detectCollisions);
			}
		}
		static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }
		internal static float MaxAbs(Vector3 s) { return Math.Max(Math.Abs(s.x), MaxAbs(s.y, s.z)); }
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;
		internal override Shape GetShape() {
			Transform t = transform;
			Vector3 h = Vector3.Scale(size, t.lossyScale) * 0.5f;
			return Shape.Box(t.TransformPoint(center), t.rotation, new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z)));
		}
	}

	public class SphereCollider : Collider {
		/// <summary>
		/// The center has no setter in this stub and stays at zero, unlike Unity, where
		/// SphereCollider.center can be set.
		/// </summary>
		public Vector3 center { get; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		internal override Shape GetShape() {
			return Shape.Sphere(transform.TransformPoint(center), radius * MaxAbs(transform.lossyScale));
		}
	}

	// An upright capsule moved only by Move; it stops on solid colliders and reports what it touched.
	public class CharacterController : Collider {
		internal const float Skin = 0.01f;
		/// <summary>
		/// Radius and height have no setters in this stub and stay at 0.5 and 2, unlike Unity,
		/// where a script can set both on a CharacterController.
		/// </summary>
		public float radius { get; } = 0.5f;
		public float height { get; } = 2f;
		public Vector3 center { get; set; } = Vector3.zero;
		public bool detectCollisions { get; set; } = true;
		public bool isGrounded { get { return (m_Flags & CollisionFlags.Below) != 0; } }
		public Vector3 velocity { get { return m_Velocity; } }
		CollisionFlags m_Flags;
		Vector3 m_Velocity;

		internal override Shape GetShape() {
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
			float half = Math.Max(0f, height * Math.Abs(s.y) * 0.5f - r);
			Vector3 c = transform.TransformPoint(center);
			return Shape.Capsule(c - Vector3.up * half, c + Vector3.up * half, r);
		}

		public CollisionFlags Move(Vector3 motion) {
			Transform tr = transform;
			Vector3 start = tr.position, delta = Vector3.zero;
			Shape me = GetShape();
			float len = motion.magnitude;
			m_Flags = CollisionFlags.None;
			var hits = new List<ControllerColliderHit>();
			if(len > 1e-7f) {
				// Solid colliders near the path, outside this character's own hierarchy.
				Bounds reach = Physics.AABB(me);
				reach.Encapsulate(Physics.AABB(me.Moved(motion)));
				reach.Expand(4f * Skin + 0.1f);
				var obstacles = new List<KeyValuePair<Collider, Shape>>();
				foreach(Collider c in Engine.ActiveComponents<Collider>()) {
					if(!c.enabled || c.isTrigger || c == this || c.transform.IsChildOf(tr) || !c.Solid) continue;
					Shape s = c.GetShape();
					if(reach.Intersects(Physics.AABB(s))) obstacles.Add(new KeyValuePair<Collider, Shape>(c, s));
				}
				int steps = Math.Min(64, Math.Max(1, (int)Math.Ceiling(len / Math.Max(0.01f, me.r * 0.5f))));
				Vector3 step = motion / steps, dir = motion / len;
				for(int i = 0; i < steps; i++) {
					delta += step;
					for(int pass = 0; pass < 3; pass++) {
						bool pushed = false;
						foreach(var o in obstacles) {
							float depth = Physics.Penetrate(me.Moved(delta), o.Value, out Vector3 n, out Vector3 point) + Skin;
							if(depth <= 1e-6f) continue;
							// Walkable ground pushes straight up, so standing on a slope does not slide.
							delta += n.y > 0.7f ? Vector3.up * (depth / n.y) : n * depth;
							pushed = true;
							m_Flags |= n.y > 0.5f ? CollisionFlags.Below : n.y < -0.5f ? CollisionFlags.Above : CollisionFlags.Sides;
							if(hits.Exists(h => h.collider == o.Key)) continue;
							hits.Add(new ControllerColliderHit { controller = this, collider = o.Key, point = point, normal = n, moveDirection = dir });
						}
						if(!pushed) break;
					}
				}
				tr.position = start + delta;
			}
			m_Velocity = Time.deltaTime > 0f ? delta / Time.deltaTime : Vector3.zero;
			foreach(ControllerColliderHit h in hits)
				gameObject.SendMessage("OnControllerColliderHit", h, SendMessageOptions.DontRequireReceiver);
			return m_Flags;
		}
	}

	public class Rigidbody : Component {
		Vector3 m_Velocity, m_Angular;
		internal Vector3 m_Accel, m_AngularAccel;
		internal bool m_Sleeping;
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; m_Sleeping = false; } }
		public Vector3 angularVelocity { get { return m_Angular; } set { m_Angular = value; m_Sleeping = false; } }
		public float mass { get; set; } = 1f;
		/// <summary>
		/// Drag has no setter in this stub and stays 0, unlike Unity, where Rigidbody.drag can be
		/// set.
		/// </summary>
		public float drag { get; }
		internal float angularDrag = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; set; } = true;

		public void Sleep() { m_Velocity = m_Angular = m_Accel = m_AngularAccel = Vector3.zero; m_Sleeping = true; }

		// Force acts over the next physics step; Impulse at once.
		public void AddForce(Vector3 force, ForceMode mode) {
			m_Sleeping = false;
			float m = Math.Max(mass, 1e-6f);
			switch(mode) {
				case ForceMode.Force: m_Accel += force / m; break;
				case ForceMode.Impulse: m_Velocity += force / m; break;
			}
		}
		public void AddTorque(Vector3 torque, ForceMode mode) {
			m_Sleeping = false;
			float i = Inertia();
			switch(mode) {
				case ForceMode.Force: m_AngularAccel += torque / i; break;
				case ForceMode.Impulse: m_Angular += torque / i; break;
			}
		}
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) {
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - CenterOfMass(), force), mode);
		}

		internal Vector3 CenterOfMass() {
			Collider c = GetComponent<Collider>();
			return c != null ? c.bounds.center : transform.position;
		}
		// A single inertia value, that of a solid ball as wide as the collider.
		float Inertia() {
			Collider c = GetComponent<Collider>();
			float r = c != null ? c.bounds.extents.magnitude : 0.5f;
			return Math.Max(1e-6f, 0.4f * mass * Math.Max(r * r, 0.01f));
		}
	}

	public class Collision {
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public class ControllerColliderHit {
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
	}

	public struct RaycastHit {
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { Rigidbody rb = rigidbody; return rb != null ? rb.transform : collider != null ? collider.transform : null; } }
	}

	public struct LayerMask {
		int m_Mask;
		public int value { get { return m_Mask; } }
		public static implicit operator int(LayerMask m) { return m.m_Mask; }
		public static implicit operator LayerMask(int v) { return new LayerMask { m_Mask = v }; }

		static readonly Dictionary<string, int> s_Names = new Dictionary<string, int> {
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};
		public static int NameToLayer(string name) { return name != null && s_Names.TryGetValue(name, out int l) ? l : -1; }
		// Host-facing: names a user layer (8..31) as a project's tag manager would.
		public static void SetLayerName(int layer, string name) { s_Names[name] = layer; }
	}
}
