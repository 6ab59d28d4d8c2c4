// Stand-in for the game engine (UnityEngine): Network (server, connections, instantiation), RPC modes and attribute, connection enums; not the engine's code.
using System;

namespace UnityEngine
{
	public enum RPCMode
	{
		Server,
		Others,
		OthersBuffered,
		All,
		AllBuffered
	}

	public enum NetworkConnectionError
	{
		NoError,
		ConnectionFailed,
		AlreadyConnectedToServer,
		TooManyConnectedPlayers,
		AlreadyConnectedToAnotherServer,
		CreateSocketOrThreadFailure,
		EmptyConnectTarget
	}

	public enum NetworkDisconnection
	{
		LostConnection,
		Disconnected
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPCAttribute : Attribute
	{
	}

	public static class Network
	{
		static Peer Here
		{
			get
			{
				if (Peer.Current == null)
					throw new InvalidOperationException("Network is used outside a peer (Peer.Current is not set).");
				return Peer.Current;
			}
		}

		public static bool isServer
		{
			get { return Peer.Current != null && Peer.Current.netRole == NetRole.Server; }
		}

		public static bool isClient
		{
			get { return Peer.Current != null && Peer.Current.netRole == NetRole.Client; }
		}

		public static NetworkPlayer player
		{
			get { return Peer.Current != null ? Peer.Current.NetPlayer : new NetworkPlayer(-1); }
		}

		public static double time
		{
			get { return Peer.NetworkTime; }
		}

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			// useNat is ignored here, so unlike Unity no NAT punchthrough is tried.
			return Here.NetServe(connections, listenPort);
		}

		public static NetworkConnectionError Connect(string IP, int remotePort)
		{
			return Here.NetConnect(IP, remotePort);
		}

		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			Here.NetClose(target, sendDisconnectionNotification);
		}

		public static void Disconnect()
		{
			Here.NetDisconnect();
		}

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			// group is dropped here, while Unity puts the instantiated views in that network
			// group.
			return Here.NetInstantiate(prefab, position, rotation);
		}
	}
}
