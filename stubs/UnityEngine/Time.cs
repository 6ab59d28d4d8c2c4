// Stand-in for the game engine (UnityEngine): Time, the stepped peer's clock; not the engine's code.
namespace UnityEngine
{
	public static class Time
	{
		public static float time
		{
			get { return Peer.Current != null ? Peer.Current.Time : 0f; }
		}

		public static float deltaTime
		{
			get { return Peer.DeltaTime; }
		}
	}
}
