// Stand-in for the game engine (UnityEngine): Rigidbody, moved by its velocity each fixed step without gravity; not the engine's code.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;

		internal void Step(float dt)
		{
			transform.position = transform.position + velocity * dt;
		}
	}
}
