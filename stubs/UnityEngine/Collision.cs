// Stand-in for the game engine (UnityEngine): Collision and ContactPoint; not the engine's code.
namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;

		public GameObject gameObject
		{
			get { return collider != null ? collider.gameObject : null; }
		}
	}
}
