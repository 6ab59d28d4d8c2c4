// Stand-in for the game engine (UnityEngine): NetworkView, the component that names an object on the network; not the engine's code.
namespace UnityEngine
{
	public sealed class NetworkView : Behaviour
	{
		internal NetworkViewID id;
		public Component observed;

		public NetworkView()
		{
			Peer peer = Peer.Current;
			if (peer != null && peer.BuildingLevel)
				peer.netLevelPending = true;
		}

		Peer Home
		{
			get { return gameObject?.peer ?? Peer.Current; }
		}

		public NetworkViewID viewID
		{
			get
			{
				Home?.NetFinishLevel();
				return id;
			}
		}

		public bool isMine
		{
			get
			{
				Peer peer = Home;
				return peer != null && viewID.owner == peer.NetPlayer;
			}
		}

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			Home?.NetRpc(this, name, mode, null, args);
		}

		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			Home?.NetRpc(this, name, RPCMode.Server, target, args);
		}
	}
}
