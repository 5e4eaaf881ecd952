// Stand-in for the Unity engine's physics: plain 2-D motion in the x-y plane with no gravity and
// no bounce. Colliders are boxes of their world scale; a hinge motor turns its body about the
// joint's anchor; bodies that begin to overlap get OnCollisionEnter, then meet without bouncing.
// A light drag stands in for the friction that lets a real board come to rest, and a body whose
// IsSleeping is true stops, as Unity's sleeping bodies do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum ForceMode {
		Impulse
	}

	public class Rigidbody : Component {
		public float mass = 1f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float sleepThreshold = 0.005f;

		// Kinetic energy per unit of mass, with a unit moment of inertia.
		public bool IsSleeping() {
			return 0.5f * (velocity.sqrMagnitude + angularVelocity.sqrMagnitude) < sleepThreshold;
		}

		public void AddForce(Vector3 force, ForceMode mode) {
			velocity = velocity + force / mass;
		}

		public void AddTorque(Vector3 torque, ForceMode mode) {
			angularVelocity = angularVelocity + torque / mass;
		}

		internal bool IsFree() {
			return GetComponent<HingeJoint>() == null;
		}
	}

	public struct JointMotor {
		public float force;
		public float targetVelocity;
		public bool freeSpin;
	}

	public class HingeJoint : Component {
		Vector3 localAnchor;
		internal Vector3 worldAnchor;
		public Vector3 axis = Vector3.forward;
		public bool autoConfigureConnectedAnchor;
		public Vector3 connectedAnchor;
		public JointMotor motor;
		public bool useMotor;

		// The anchor is fixed in the world where it lies when it is set.
		public Vector3 anchor {
			get { return localAnchor; }
			set {
				localAnchor = value;
				worldAnchor = transform.TransformPoint(value);
			}
		}
	}

	public class Collider : Component {
		public bool isTrigger;

		internal bool Holds(Vector3 p) {
			var c = transform.position;
			var s = transform.lossyScale;
			return Math.Abs(p.x - c.x) <= Math.Abs(s.x) / 2f && Math.Abs(p.y - c.y) <= Math.Abs(s.y) / 2f;
		}

		internal bool Overlaps(Collider o) {
			Vector3 a = transform.position, b = o.transform.position;
			Vector3 sa = transform.lossyScale, sb = o.transform.lossyScale;
			return Math.Abs(a.x - b.x) < (Math.Abs(sa.x) + Math.Abs(sb.x)) / 2f &&
			       Math.Abs(a.y - b.y) < (Math.Abs(sa.y) + Math.Abs(sb.y)) / 2f;
		}
	}

	public struct ContactPoint {
		public Vector3 normal;
	}

	public class Collision {
		public GameObject gameObject;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public struct Ray {
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics {
		const int SubSteps = 4;
		const float Drag = 0.5f;
		static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>();

		static IEnumerable<T> Live<T>() where T : Component {
			return GameObject.All.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToList();
		}

		// The ray runs along +z: it hits the nearest collider whose box holds its x-y point.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach (var c in Live<Collider>()) {
				float d = c.transform.position.z - ray.origin.z;
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Holds(ray.origin) &&
				    d >= 0f && d <= maxDistance && d < hitInfo.distance) {
					hitInfo = new RaycastHit { collider = c, distance = d,
					                           point = new Vector3(ray.origin.x, ray.origin.y, c.transform.position.z) };
				}
			}
			return hitInfo.collider != null;
		}

		internal static void Step(float dt) {
			if (dt <= 0f) {
				return;
			}
			for (int i = 0; i < SubSteps; i++) {
				Move(dt / SubSteps);
				Collide();
			}
		}

		static void Move(float dt) {
			foreach (var rb in Live<Rigidbody>()) {
				var t = rb.transform;
				var hj = rb.GetComponent<HingeJoint>();
				if (hj != null) {
					if (hj.useMotor) {
						var turn = Quaternion.AngleAxis(hj.motor.targetVelocity * dt, hj.axis);
						var r = turn * (t.position - hj.worldAnchor);
						t.position = hj.worldAnchor + r;
						t.rotation = turn * t.rotation;
						float w = hj.motor.targetVelocity * (float)Math.PI / 180f;
						rb.angularVelocity = new Vector3(0f, 0f, w);
						rb.velocity = new Vector3(-w * r.y, w * r.x, 0f);
					}
				}
				else if (rb.IsSleeping()) {
					rb.velocity = Vector3.zero;
					rb.angularVelocity = Vector3.zero;
				}
				else {
					rb.velocity = rb.velocity * (1f - Drag * dt);
					rb.angularVelocity = rb.angularVelocity * (1f - Drag * dt);
					t.position = t.position + rb.velocity * dt;
					t.rotation = Quaternion.AngleAxis(rb.angularVelocity.z * 180f / (float)Math.PI * dt, Vector3.forward) * t.rotation;
				}
			}
		}

		static void Collide() {
			var colliders = Live<Collider>().Where(c => !c.isTrigger).ToList();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					var key = (a.GetInstanceID(), b.GetInstanceID());
					if (!a || !b || (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null)) {
						continue;
					}
					if (!a.Overlaps(b)) {
						touching.Remove(key);
					}
					else if (touching.Add(key)) {
						Contact(a, b);
					}
				}
			}
		}

		static Collision Hit(Collider self, Collider other, Vector3 normal) {
			var rb = self.GetComponent<Rigidbody>();
			var orb = other.GetComponent<Rigidbody>();
			return new Collision {
				gameObject = other.gameObject, rigidbody = orb,
				relativeVelocity = (orb != null ? orb.velocity : Vector3.zero) - (rb != null ? rb.velocity : Vector3.zero),
				contacts = new[] { new ContactPoint { normal = normal } }
			};
		}

		static void Send(Collider c, Collision col) {
			foreach (var mb in c.GetComponents<MonoBehaviour>()) {
				if (mb.isActiveAndEnabled) {
					mb.Send("OnCollisionEnter", col);
				}
			}
		}

		static void Contact(Collider a, Collider b) {
			var d = a.transform.position - b.transform.position;
			var n = new Vector3(d.x, d.y, 0f).normalized;
			if (n == Vector3.zero) {
				n = new Vector3(0f, 1f, 0f);
			}
			Collision toA = Hit(a, b, n), toB = Hit(b, a, -n);
			Send(a, toA);
			Send(b, toB);
			if (a && b) {
				Meet(a.GetComponent<Rigidbody>(), b.GetComponent<Rigidbody>(), n);
			}
		}

		// No bounce: two free bodies share their velocity along the normal; a free body that meets
		// a fixed collider or a hinged body stops on it.
		static void Meet(Rigidbody a, Rigidbody b, Vector3 n) {
			bool freeA = a != null && a.IsFree(), freeB = b != null && b.IsFree();
			var va = a != null ? a.velocity : Vector3.zero;
			var vb = b != null ? b.velocity : Vector3.zero;
			if (Vector3.Dot(va - vb, n) >= 0f) {
				return;
			}
			if (freeA && freeB) {
				float u = (a.mass * Vector3.Dot(va, n) + b.mass * Vector3.Dot(vb, n)) / (a.mass + b.mass);
				a.velocity = va + n * (u - Vector3.Dot(va, n));
				b.velocity = vb + n * (u - Vector3.Dot(vb, n));
			}
			else if (freeA || freeB) {
				var body = freeA ? a : b;
				body.velocity = freeA ? vb : va;
				body.angularVelocity = Vector3.zero;
			}
		}
	}
}
