// Stand-in for the engine's Physics: raycasts against the world bounds of enabled colliders, and the
// fixed step (Simulate): moves rigidbodies, puts the jointed ones on the bodies they follow (see Joint),
// then sends trigger and collision messages for colliders whose bounds overlap. No gravity, no solver,
// no push-out.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		// Pairs touching at the end of the last step, and whether they touched as triggers.
		static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

		static (Collider, Collider) Key(Collider a, Collider b) { return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a); }

		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
		{
			if (ignore) ignored.Add(Key(a, b)); else ignored.Remove(Key(a, b));
		}

		static IEnumerable<Collider> Live()
		{
			return EngineHost.Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled && c.HasShape());
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hit = hits.OrderBy(h => h.distance).FirstOrDefault();
			return hits.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
		}

		// Colliders whose world bounds come within radius of position.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0)
		{
			return Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0)
				.Where(c => { Bounds b = c.bounds; return (Vector3.Max(b.min, Vector3.Min(position, b.max)) - position).sqrMagnitude <= radius * radius; }).ToArray();
		}

		// Boxes that contain the ray's origin are not hit, as in the engine.
		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				float t;
				if (b.Contains(ray.origin) || !b.IntersectRay(ray, out t) || t > distance) continue;
				Vector3 p = ray.GetPoint(t), lo = b.min, hi = b.max, n = Vector3.zero;
				float best = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					float dl = Mathf.Abs(p[i] - lo[i]), dh = Mathf.Abs(p[i] - hi[i]);
					if (dl < best) { best = dl; n = Vector3.zero; n[i] = -1; }
					if (dh < best) { best = dh; n = Vector3.zero; n[i] = 1; }
				}
				hits.Add(new RaycastHit { point = p, normal = n, distance = t, collider = c });
			}
			return hits.ToArray();
		}

		// Called by EngineHost once per fixed step, after the scripts' FixedUpdate.
		internal static void Simulate(float dt)
		{
			foreach (GameObject go in EngineHost.Objects().Where(g => g.activeInHierarchy))
			{
				foreach (ConstantForce f in go.GetComponents<ConstantForce>()) f.Apply();
				foreach (Rigidbody r in go.GetComponents<Rigidbody>()) r.Integrate(dt);
			}
			var followers = EngineHost.Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Joint>()).Where(j => j.Leader).ToList();
			var followed = new HashSet<Joint>();
			foreach (Joint j in followers) Follow(j, followers, followed, dt);

			Collider[] cs = Live().ToArray();
			Bounds[] bs = cs.Select(c => c.bounds).ToArray();
			Rigidbody[] rs = cs.Select(c => c.attachedRigidbody).ToArray();
			var now = new Dictionary<(Collider, Collider), bool>();
			var events = new List<System.Action>();
			for (int i = 0; i < cs.Length; i++)
				for (int j = i + 1; j < cs.Length; j++)
				{
					Collider a = cs[i], b = cs[j];
					Rigidbody ra = rs[i], rb = rs[j];
					bool trigger = a.isTrigger || b.isTrigger;
					// Two static colliders (both bodies null) or parts of one body never meet.
					if (ra == rb || ignored.Contains(Key(a, b)) || !bs[i].Intersects(bs[j])) continue;
					// Collisions need a body that moves by physics; kinematic ones only meet triggers.
					if (!trigger && !(ra && !ra.isKinematic) && !(rb && !rb.isKinematic)) continue;
					var key = Key(a, b);
					now[key] = trigger;
					bool stay = touching.TryGetValue(key, out bool was) && was == trigger;
					if (trigger) events.Add(() => SendTrigger(a, b, stay ? "OnTriggerStay" : "OnTriggerEnter"));
					else
					{
						Bounds bi = bs[i], bj = bs[j];
						events.Add(() => SendCollision(a, b, bi, bj, stay ? "OnCollisionStay" : "OnCollisionEnter"));
					}
				}
			foreach (var old in touching)
				if (!(now.TryGetValue(old.Key, out bool t) && t == old.Value))
				{
					Collider a = old.Key.Item1, b = old.Key.Item2;
					// As in the engine, a destroyed, disabled or deactivated collider gets no exit message.
					if (!a || !b || !a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
					if (old.Value) events.Add(() => SendTrigger(a, b, "OnTriggerExit"));
					else { Bounds ba = a.bounds, bb = b.bounds; events.Add(() => SendCollision(a, b, ba, bb, "OnCollisionExit")); }
				}
			touching = now;
			foreach (var e in events) e();
		}

		// The joints of the body followed come first, so a chain moves as one.
		static void Follow(Joint j, List<Joint> followers, HashSet<Joint> followed, float dt)
		{
			if (!followed.Add(j)) return;
			foreach (Joint lead in j.Leader.GetComponents<Joint>()) if (followers.Contains(lead)) Follow(lead, followers, followed, dt);
			j.Follow(dt);
		}

		// The collider's object, and its rigidbody's object if that is another one.
		static void Send(Collider c, string message, object arg)
		{
			if (!c) return;
			Rigidbody r = c.attachedRigidbody;
			c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (r && r.gameObject != c.gameObject) r.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		static void SendTrigger(Collider a, Collider b, string message)
		{
			if (!a || !b) return;
			Send(a, message, b);
			Send(b, message, a);
		}

		static Vector3 PointVelocity(Rigidbody r, Vector3 point)
		{
			return r ? r.velocity + Vector3.Cross(r.angularVelocity, point - r.position) : Vector3.zero;
		}

		// A body that follows its joint strikes with the mass of the chain that holds it.
		static float Mass(Rigidbody r)
		{
			if (!r || r.isKinematic) return 0;
			float m = r.mass;
			Joint j = r.GetComponent<Joint>();
			for (int i = 0; i < 16 && j && j.Leader; i++, j = j.Leader.GetComponent<Joint>()) m += j.Leader.mass;
			return m;
		}

		static void SendCollision(Collider a, Collider b, Bounds ba, Bounds bb, string message)
		{
			if (!a || !b) return;
			Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			// The contact sits at the centre of the overlap; its normal is the axis of least overlap.
			Bounds o = new Bounds();
			o.SetMinMax(Vector3.Max(ba.min, bb.min), Vector3.Min(ba.max, bb.max));
			Vector3 va = PointVelocity(ra, o.center), vb = PointVelocity(rb, o.center);
			float ma = Mass(ra), mb = Mass(rb);
			float reduced = ma > 0 && mb > 0 ? ma * mb / (ma + mb) : ma + mb;
			Vector3 n = Vector3.zero, s = o.size, d = ba.center - bb.center;
			int axis = s.x <= s.y && s.x <= s.z ? 0 : s.y <= s.z ? 1 : 2;
			n[axis] = d[axis] < 0 ? -1 : 1;
			Send(a, message, new Collision
			{
				collider = b, relativeVelocity = vb - va, impactForceSum = (vb - va) * reduced,
				contacts = new[] { new ContactPoint { point = o.center, normal = n, thisCollider = a, otherCollider = b } }
			});
			Send(b, message, new Collision
			{
				collider = a, relativeVelocity = va - vb, impactForceSum = (va - vb) * reduced,
				contacts = new[] { new ContactPoint { point = o.center, normal = -n, thisCollider = b, otherCollider = a } }
			});
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}
}
