// Stand-in for the game engine (UnityEngine): BoxCollider; not the engine's code.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Bounds WorldBounds()
		{
			return Box(center, size, true);
		}
	}
}
