// Stand-in for Unity's physics: box and sphere colliders with world bounds, rigidbodies moved by
// their velocity, trigger enter/exit and collision enter messages from overlapping bounds, and
// Physics.OverlapSphere. No forces, gravity or contact response.
using System.Collections.Generic;

namespace UnityEngine {

	public abstract class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public abstract Bounds bounds { get; }
		internal override bool IsEnabled { get { return enabled; } }
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds {
			get {
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++) {
					Vector3 corner = center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 p = transform.TransformPoint(corner);
					min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
					max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
				}
				return new Bounds((min + max) / 2, max - min);
			}
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2);
			}
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
	}

	public class Collision {
		public Collider collider { get; }
		public Collision(Collider other) { collider = other; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics {
		internal static readonly Dictionary<(int, int), (Collider, Collider)> contacts = new Dictionary<(int, int), (Collider, Collider)>();

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			var found = new List<Collider>();
			foreach (Collider c in Live()) {
				// Unlike Unity, which tests the collider's actual shape, this stub tests the
				// axis-aligned bounds, so a point near a corner of a sphere's bounds counts as
				// touching it.
				if (Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius) found.Add(c);
			}
			return found.ToArray();
		}

		static List<Collider> Live() {
			var list = new List<Collider>();
			foreach (Component c in Engine.components) if (c is Collider col && col.Live) list.Add(col);
			return list;
		}

		internal static void Step(float dt) {
			foreach (Component c in Engine.components.ToArray()) {
				if (c is Rigidbody r && !r.isKinematic && !r.destroyed && r.gameObject.activeInHierarchy && r.velocity != Vector3.zero) {
					r.position += r.velocity * dt;
				}
			}
			List<Collider> live = Live();
			var bounds = new Bounds[live.Count];
			for (int i = 0; i < live.Count; i++) bounds[i] = live[i].bounds;
			var now = new Dictionary<(int, int), (Collider, Collider)>();
			for (int i = 0; i < live.Count; i++) {
				for (int j = i + 1; j < live.Count; j++) {
					if (!bounds[i].Intersects(bounds[j])) continue;
					Collider a = live[i], b = live[j];
					if (a.id > b.id) { a = live[j]; b = live[i]; }
					now[(a.id, b.id)] = (a, b);
				}
			}
			foreach (var pair in contacts) {
				(Collider a, Collider b) = pair.Value;
				// Exits go first, so an object that leaves one trigger for another ends up in the new one.
				// As in Unity, a disabled or destroyed collider leaves without an exit message.
				if (now.ContainsKey(pair.Key) || !a.Live || !b.Live || !(a.isTrigger || b.isTrigger)) continue;
				Send(a, "OnTriggerExit", b);
				Send(b, "OnTriggerExit", a);
			}
			foreach (var pair in now) {
				if (contacts.ContainsKey(pair.Key)) continue;
				(Collider a, Collider b) = pair.Value;
				// Unlike Unity, which sends these messages only when at least one collider of the
				// pair has a Rigidbody, this stub sends them for any overlapping pair.
				if (a.isTrigger || b.isTrigger) {
					Send(a, "OnTriggerEnter", b);
					Send(b, "OnTriggerEnter", a);
				} else {
					Send(a, "OnCollisionEnter", new Collision(b));
					Send(b, "OnCollisionEnter", new Collision(a));
				}
			}
			contacts.Clear();
			foreach (var pair in now) contacts[pair.Key] = pair.Value;
		}

		static void Send(Collider to, string message, object arg) {
			if (!to.Live) return;
			to.gameObject.SendMessage(message, arg);
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject) body.gameObject.SendMessage(message, arg);
		}
	}
}
