// Stand-in for the game engine (UnityEngine): Screen, the stepped peer's screen size and cursor; not the engine's code.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			get { return Peer.Current != null ? Peer.Current.ScreenWidth : 1280; }
		}

		public static int height
		{
			get { return Peer.Current != null ? Peer.Current.ScreenHeight : 1024; }
		}

		public static bool showCursor
		{
			get { return Peer.Current == null || Peer.Current.ShowCursor; }
			set
			{
				if (Peer.Current != null)
					Peer.Current.ShowCursor = value;
			}
		}

		public static bool lockCursor
		{
			get { return Peer.Current != null && Peer.Current.LockCursor; }
			set
			{
				if (Peer.Current != null)
					Peer.Current.LockCursor = value;
			}
		}
	}
}
