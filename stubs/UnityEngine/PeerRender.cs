// Stand-in for the game engine (UnityEngine): the peer's render state (ambient light, recorded gizmos); not the engine's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Peer
	{
		public bool RecordGizmos;
		public Color AmbientLight = new Color(0.2f, 0.2f, 0.2f, 1);
		public readonly List<string> Gizmos = new List<string>();
	}
}
