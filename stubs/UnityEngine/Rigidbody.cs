// Stand-in for the game engine (UnityEngine): Rigidbody, moved by its velocity each fixed step without gravity; not the engine's code.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool useGravity = true;
		public bool isKinematic;
		public float drag;
		Vector3 acceleration;

		internal void Step(float dt)
		{
			if (isKinematic)
			{
				acceleration = Vector3.zero;
				return;
			}
			velocity += acceleration * dt;
			acceleration = Vector3.zero;
			if (drag > 0f)
			{
				velocity *= Mathf.Max(0f, 1f - drag * dt);
			}
			transform.position = transform.position + velocity * dt;
			float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 0f)
			{
				transform.rotation = Quaternion.AngleAxis(angle, angularVelocity) * transform.rotation;
			}
		}
	}
}
