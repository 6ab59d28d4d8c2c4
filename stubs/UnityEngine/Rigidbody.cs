// Stand-in for the game engine (UnityEngine): Rigidbody, moved by its velocity each fixed step without gravity; not the engine's code.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool useGravity = true;
		public bool isKinematic;
		public float mass = 1f;
		public float drag;
		Vector3 acceleration;

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic)
			{
				return;
			}
			switch (mode)
			{
				case ForceMode.Force:
					acceleration += force / mass;
					break;
				case ForceMode.Acceleration:
					acceleration += force;
					break;
				case ForceMode.Impulse:
					velocity += force / mass;
					break;
				default:
					velocity += force;
					break;
			}
		}

		public void AddRelativeForce(Vector3 force)
		{
			AddForce(transform.TransformDirection(force), ForceMode.Force);
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode)
		{
			AddForce(transform.TransformDirection(force), mode);
		}

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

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
