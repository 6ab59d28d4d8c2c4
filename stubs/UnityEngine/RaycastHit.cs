// Stand-in for the game engine (UnityEngine): RaycastHit; not the engine's code.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform
		{
			get
			{
				if (collider == null)
				{
					return null;
				}
				Rigidbody body = collider.attachedRigidbody;
				return body != null ? body.transform : collider.transform;
			}
		}
	}
}
