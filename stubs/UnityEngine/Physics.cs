// Stand-in for the game engine (UnityEngine): Physics queries on the current peer's boxes; not the engine's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			IgnoreCollision(collider1, collider2, true);
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (collider1 == null || collider2 == null)
			{
				Debug.LogError("Physics.IgnoreCollision: a collider is null");
				return;
			}
			(collider1.gameObject.peer ?? Peer.Current).SetIgnoreCollision(collider1, collider2, ignore);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
		{
			return Linecast(start, end, out hitInfo, DefaultRaycastLayers);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			Vector3 d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float length = direction.magnitude;
			if (length <= 0f)
			{
				return false;
			}
			Vector3 dir = direction / length;
			bool found = false;
			foreach (Collider c in Peer.Current.PhysicsColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				float t;
				Vector3 normal;
				// Hits are found against each collider's axis-aligned bounds box, not its shape as
				// in Unity, so a ray can hit the empty corners of a sphere's box.
				if (RayBox(c.bounds, origin, dir, distance, out t, out normal) && (!found || t < hitInfo.distance))
				{
					found = true;
					hitInfo.collider = c;
					hitInfo.distance = t;
					hitInfo.point = origin + dir * t;
					hitInfo.normal = normal;
				}
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return OverlapSphere(position, radius, AllLayers);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Peer.Current.PhysicsColliders())
			{
				// Like the ray test, this measures the distance to the bounds box rather than to
				// the collider shape that Unity uses.
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.SqrDistance(position) <= radius * radius)
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		static bool RayBox(Bounds box, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 lo = box.min, hi = box.max;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(dir[i]) < 1e-9f)
				{
					if (origin[i] < lo[i] || origin[i] > hi[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - origin[i]) / dir[i];
				float t2 = (hi[i] - origin[i]) / dir[i];
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > enter)
				{
					enter = t1;
					axis = i;
					sign = dir[i] > 0f ? -1f : 1f;
				}
				exit = Mathf.Min(exit, t2);
				if (enter > exit)
				{
					return false;
				}
			}
			if (axis < 0 || enter < 0f || enter > maxDistance)
			{
				return false;
			}
			distance = enter;
			normal[axis] = sign;
			return true;
		}
	}
}
