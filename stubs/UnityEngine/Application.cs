// Stand-in for the game engine (UnityEngine): Application (level loading); not the engine's code.
namespace UnityEngine
{
	public static class Application
	{
		public static int loadedLevel
		{
			get { return Peer.Current != null ? Peer.Current.LoadedLevel : -1; }
		}

		public static void LoadLevel(int index)
		{
			Peer.Current?.QueueLevel(index);
		}
	}
}
