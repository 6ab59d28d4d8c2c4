// Stand-in for the game engine (UnityEngine): CharacterController, an upright box that Move slides down onto solid tops; not the engine's code.
namespace UnityEngine
{
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4,
		CollidedSides = 1,
		CollidedAbove = 2,
		CollidedBelow = 4
	}

	public class CharacterController : Collider
	{
		public float height = 2f;
		public float radius = 0.5f;
		public float slopeLimit = 45f;
		public float stepOffset = 0.3f;
		public Vector3 center = Vector3.zero;
		public CollisionFlags collisionFlags;
		public Vector3 velocity;

		internal override Bounds WorldBounds()
		{
			return Box(center, new Vector3(radius * 2f, height, radius * 2f), false);
		}

		/// <summary>
		/// In this stub it never blocks sideways or upward motion, never reports Sides or Above,
		/// and ignores slopeLimit; Unity's Move sweeps a capsule against walls and ceilings as
		/// well.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			CollisionFlags flags = CollisionFlags.None;
			if (motion.y <= 0f)
			{
				Bounds box = bounds;
				float bottom = box.min.y;
				float reach = bottom + Mathf.Max(stepOffset, 0.01f);
				Vector3 lo = box.min + new Vector3(motion.x, 0, motion.z);
				Vector3 hi = box.max + new Vector3(motion.x, 0, motion.z);
				float top = float.NegativeInfinity;
				Peer peer = gameObject.peer ?? Peer.Current;
				foreach (Collider other in peer.PhysicsColliders())
				{
					if (other == this || other.isTrigger || peer.IgnoresCollision(this, other))
					{
						continue;
					}
					Bounds b = other.bounds;
					if (b.max.y <= reach && b.max.y > top && lo.x < b.max.x && hi.x > b.min.x && lo.z < b.max.z && hi.z > b.min.z && bottom + motion.y <= b.max.y)
					{
						Component body = other.Body;
						if (body == null || body != Body)
						{
							top = b.max.y;
						}
					}
				}
				if (!float.IsNegativeInfinity(top))
				{
					motion.y = top - bottom;
					flags = CollisionFlags.Below;
				}
			}
			transform.position = transform.position + motion;
			velocity = motion / Peer.DeltaTime;
			collisionFlags = flags;
			return flags;
		}
	}
}
