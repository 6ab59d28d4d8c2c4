// Stand-in for the game engine (UnityEngine): Input, read from the host's input for the stepped peer; not the engine's code.
namespace UnityEngine
{
	public static class Input
	{
		public static bool GetKey(KeyCode key)
		{
			return Peer.Current != null && Peer.Current.KeyHeld(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return GetKey(key);
		}

		public static bool GetButton(string buttonName)
		{
			return GetAxis(buttonName) != 0f;
		}

		public static float GetAxis(string axisName)
		{
			return Peer.Current != null ? Peer.Current.Axis(axisName) : 0f;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && Peer.Current != null && Peer.Current.MouseButton0;
		}

		public static Vector3 mousePosition
		{
			get { return Peer.Current != null ? Peer.Current.MousePosition : Vector3.zero; }
		}
	}
}
