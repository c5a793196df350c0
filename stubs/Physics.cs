// Stand-in for the game engine (UnityEngine): physics (box colliders, rigidbodies, trigger and collision messages).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Collider : Component {
		public bool isTrigger;
		public bool enabled { get; set; } = true;
		/// <summary>The Rigidbody on this object or the nearest parent.</summary>
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() is Rigidbody r) return r;
				return null;
			}
		}
	}

	/// <summary>An axis-aligned box: size around center (local offset), rotation ignored for the extents.</summary>
	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
	}

	public struct ContactPoint {
		public Vector3 normal;
	}

	public class Collision {
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public static class Physics {
		internal static Dictionary<(int, int), (BoxCollider a, BoxCollider b, bool trigger)> touching = new Dictionary<(int, int), (BoxCollider, BoxCollider, bool)>();

		/// <summary>Moves non-kinematic bodies by their velocity, then sends the messages of the pairs that touch or stop touching.</summary>
		internal static void Step(float dt) {
			foreach (Rigidbody r in EngineHost.comps.OfType<Rigidbody>().ToArray())
				if (!r.isKinematic && r.gameObject.activeInHierarchy) r.transform.position += r.velocity * dt;
			BoxCollider[] cols = EngineHost.comps.OfType<BoxCollider>().Where(Active).ToArray();
			var now = new Dictionary<(int, int), (BoxCollider, BoxCollider, bool)>();
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++) {
					BoxCollider a = cols[i], b = cols[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == null && rb == null || ra != null && ra == rb || !Overlap(a, b, out Vector3 n)) continue;
					var key = (a.id, b.id);
					bool trigger = a.isTrigger || b.isTrigger, was = touching.ContainsKey(key);
					now[key] = (a, b, trigger);
					if (trigger) {
						string m = was ? "OnTriggerStay" : "OnTriggerEnter";
						Send(a, m, b); Send(b, m, a);
					} else if (!was) {
						Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
						Send(a, "OnCollisionEnter", Hit(vb - va, n));
						Send(b, "OnCollisionEnter", Hit(va - vb, Vector3.zero - n));
					}
				}
			foreach (var p in touching.Values)
				if (p.trigger && Active(p.a) && Active(p.b) && !now.ContainsKey((p.a.id, p.b.id))) {
					Send(p.a, "OnTriggerExit", p.b); Send(p.b, "OnTriggerExit", p.a);
				}
			touching = now;
		}

		static bool Active(Collider c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

		static Collision Hit(Vector3 rel, Vector3 normal) => new Collision {
			relativeVelocity = rel, contacts = new[] { new ContactPoint { normal = normal } } };

		/// <summary>True when the boxes overlap; n is the unit normal of least overlap, pointing from b to a.</summary>
		static bool Overlap(BoxCollider a, BoxCollider b, out Vector3 n) {
			Vector3 d = a.transform.TransformPoint(a.center) - b.transform.TransformPoint(b.center);
			float[] dd = { d.x, d.y, d.z }, pen = {
				(Mathf.Abs(a.size.x) + Mathf.Abs(b.size.x)) / 2 - Mathf.Abs(d.x),
				(Mathf.Abs(a.size.y) + Mathf.Abs(b.size.y)) / 2 - Mathf.Abs(d.y),
				(Mathf.Abs(a.size.z) + Mathf.Abs(b.size.z)) / 2 - Mathf.Abs(d.z) };
			int k = pen[0] <= pen[1] && pen[0] <= pen[2] ? 0 : pen[1] <= pen[2] ? 1 : 2;
			float[] v = new float[3];
			v[k] = dd[k] < 0 ? -1 : 1;
			n = new Vector3(v[0], v[1], v[2]);
			return pen[0] > 0 && pen[1] > 0 && pen[2] > 0;
		}

		// To the collider's object and, if elsewhere, its Rigidbody's object.
		static void Send(Collider c, string message, object arg) {
			var targets = new List<GameObject> { c.gameObject };
			Rigidbody r = c.attachedRigidbody;
			if (r != null && r.gameObject != c.gameObject) targets.Add(r.gameObject);
			foreach (GameObject g in targets)
				foreach (Component m in g.components.ToArray())
					if (m.Live) EngineHost.Send(m, message, arg);
		}
	}
}
