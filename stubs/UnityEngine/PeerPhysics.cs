// Stand-in for the game engine (UnityEngine): the peer's physics step (rigidbody motion, trigger and collision messages); not the engine's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Peer
	{
		readonly HashSet<(int, int)> ignoredCollisions = new HashSet<(int, int)>();
		Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();

		sealed class Contact
		{
			public Collider a, b;
			public bool trigger;
		}

		static (int, int) PairKey(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x, y) : (y, x);
		}

		internal void SetIgnoreCollision(Collider a, Collider b, bool ignore)
		{
			if (ignore)
			{
				ignoredCollisions.Add(PairKey(a, b));
			}
			else
			{
				ignoredCollisions.Remove(PairKey(a, b));
			}
		}

		internal bool IgnoresCollision(Collider a, Collider b)
		{
			return ignoredCollisions.Contains(PairKey(a, b));
		}

		internal List<Collider> PhysicsColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in SceneObjects)
			{
				if (go.IsDestroyed || !go.active)
				{
					continue;
				}
				foreach (Collider c in go.GetComponents<Collider>())
				{
					if (c.TakesPart)
					{
						list.Add(c);
					}
				}
			}
			return list;
		}

		partial void PhysicsStep()
		{
			foreach (GameObject go in new List<GameObject>(SceneObjects))
			{
				if (!go.IsDestroyed && go.active)
				{
					Rigidbody body = go.GetComponent<Rigidbody>();
					if (body)
					{
						body.Step(DeltaTime);
					}
				}
			}
			List<Collider> colliders = PhysicsColliders();
			Bounds[] boxes = new Bounds[colliders.Count];
			Component[] bodies = new Component[colliders.Count];
			for (int i = 0; i < colliders.Count; i++)
			{
				boxes[i] = colliders[i].bounds;
				bodies[i] = colliders[i].Body;
			}
			Dictionary<(int, int), Contact> now = new Dictionary<(int, int), Contact>();
			List<(string, Collider, Collider, bool)> messages = new List<(string, Collider, Collider, bool)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					// Pairs are tested on their axis-aligned bounds boxes, so round shapes such as
					// spheres and capsules touch here sooner than in Unity, which tests the
					// collider shapes themselves.
					if ((bodies[i] == null && bodies[j] == null) || (bodies[i] != null && bodies[i] == bodies[j]) || !Overlap(boxes[i], boxes[j]) || IgnoresCollision(a, b))
					{
						continue;
					}
					(int, int) key = PairKey(a, b);
					Contact contact;
					bool trigger = a.isTrigger || b.isTrigger;
					if (contacts.TryGetValue(key, out contact) && contact.trigger == trigger)
					{
						if (trigger)
						{
							messages.Add(("OnTriggerStay", a, b, true));
						}
					}
					else
					{
						contact = new Contact { a = a, b = b, trigger = trigger };
						// Solid contacts get only OnCollisionEnter here. Unlike Unity, this step
						// never sends OnCollisionStay or OnCollisionExit, and only trigger pairs
						// are checked for an exit below.
						messages.Add((trigger ? "OnTriggerEnter" : "OnCollisionEnter", a, b, trigger));
					}
					now[key] = contact;
				}
			}
			foreach (KeyValuePair<(int, int), Contact> old in contacts)
			{
				if (old.Value.trigger && !now.ContainsKey(old.Key) && old.Value.a.TakesPart && old.Value.b.TakesPart)
				{
					messages.Add(("OnTriggerExit", old.Value.a, old.Value.b, true));
				}
			}
			contacts = now;
			foreach ((string method, Collider a, Collider b, bool trigger) in messages)
			{
				if (trigger)
				{
					Deliver(a, method, b);
					Deliver(b, method, a);
				}
				else
				{
					Deliver(a, method, MakeCollision(a, b));
					Deliver(b, method, MakeCollision(b, a));
				}
			}
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 p = a.min, q = a.max, r = b.min, s = b.max;
			return p.x < s.x && q.x > r.x && p.y < s.y && q.y > r.y && p.z < s.z && q.z > r.z;
		}

		static void Deliver(Collider self, string method, object arg)
		{
			if (!self.TakesPart)
			{
				return;
			}
			GameObject go = self.gameObject;
			go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
			Component body = self.Body;
			if (body && body.gameObject != go && !body.gameObject.IsDestroyed && body.gameObject.active)
			{
				body.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>
		/// Unity reports the solver's contact points. Here the single contact sits at the centre of
		/// the overlap box, with its normal along the axis of thinnest overlap.
		/// </summary>
		static Collision MakeCollision(Collider self, Collider other)
		{
			Bounds a = self.bounds, b = other.bounds;
			Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
			Vector3 normal = Vector3.zero;
			int axis = 0;
			for (int i = 1; i < 3; i++)
			{
				if (hi[i] - lo[i] < hi[axis] - lo[axis])
				{
					axis = i;
				}
			}
			normal[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
			ContactPoint point = new ContactPoint { point = (lo + hi) * 0.5f, normal = normal, thisCollider = self, otherCollider = other };
			return new Collision { collider = other, contacts = new ContactPoint[] { point }, relativeVelocity = BodyVelocity(self) - BodyVelocity(other) };
		}

		static Vector3 BodyVelocity(Collider c)
		{
			Component body = c.Body;
			Rigidbody rigid = body as Rigidbody;
			if (rigid)
			{
				return rigid.velocity;
			}
			CharacterController controller = body as CharacterController;
			return controller ? controller.velocity : Vector3.zero;
		}
	}
}
