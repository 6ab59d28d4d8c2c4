// Stand-in for the game engine (UnityEngine): the network part of a peer (role, connections, inbox, view ids, RPC and state delivery); not the engine's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal enum NetRole
	{
		None,
		Server,
		Connecting,
		Client
	}

	internal enum NetKind
	{
		ServerInitialized,
		ConnectRequest,
		Accepted,
		Refused,
		PlayerDisconnected,
		Disconnected,
		Rpc,
		Instantiate,
		State
	}

	internal sealed class NetMessage
	{
		public NetKind kind;
		public Peer from;
		public int sender;
		public int player;
		public double time;
		public NetworkViewID view;
		public string method;
		public object[] args;
		public string prefab;
		public Vector3 position;
		public Quaternion rotation;
		public NetworkViewID[] ids;
		public NetworkConnectionError error;
		public NetworkDisconnection reason;
	}

	public partial class Peer
	{
		internal NetRole netRole;
		internal int netPlayer = -1;
		internal bool netLevelPending;
		int netPort;
		int netMaxConnections;
		int netNextClient;
		int netAllocated;
		int netSweptLevel = int.MinValue;
		Peer netServer;
		readonly List<Peer> netClients = new List<Peer>();
		readonly List<NetMessage> netInbox = new List<NetMessage>();
		readonly List<NetMessage> netBuffer = new List<NetMessage>();
		readonly Dictionary<NetworkViewID, NetworkView> netViews = new Dictionary<NetworkViewID, NetworkView>();
		readonly HashSet<NetworkViewID> netGone = new HashSet<NetworkViewID>();
		readonly Dictionary<int, double> netLevelLeft = new Dictionary<int, double>();
		static readonly Dictionary<(Type, string), MethodInfo> rpcMethods = new Dictionary<(Type, string), MethodInfo>();

		internal NetworkPlayer NetPlayer
		{
			get { return new NetworkPlayer(netRole == NetRole.Server || netRole == NetRole.Client ? netPlayer : -1); }
		}

		Peer NetServerPeer
		{
			get
			{
				if (netRole == NetRole.Server)
					return this;
				return netRole == NetRole.Client && netServer != null && netServer.netClients.Contains(this) ? netServer : null;
			}
		}

		List<Peer> NetOthers()
		{
			Peer server = NetServerPeer;
			List<Peer> others = new List<Peer>();
			if (server == null)
				return others;
			others.Add(server);
			others.AddRange(server.netClients);
			others.Remove(this);
			return others;
		}

		Peer NetPeerOf(NetworkPlayer player)
		{
			Peer server = NetServerPeer;
			if (server == null)
				return null;
			return player.index == 0 ? server : server.netClients.Find(p => p.netPlayer == player.index);
		}

		internal NetworkConnectionError NetServe(int connections, int port)
		{
			if (netRole != NetRole.None)
				return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			// The port counts as taken only when another peer in this process already serves it,
			// and no socket is opened, unlike Unity, which binds a real listen port and fails when
			// the machine already uses it.
			if (All.Any(p => p.netRole == NetRole.Server && p.netPort == port))
			{
				Log("error: Failed to initialize network interface. Is the listen port already in use?");
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			netRole = NetRole.Server;
			netPlayer = 0;
			netPort = port;
			netMaxConnections = connections;
			netNextClient = 0;
			netInbox.Add(new NetMessage { kind = NetKind.ServerInitialized });
			return NetworkConnectionError.NoError;
		}

		internal NetworkConnectionError NetConnect(string address, int port)
		{
			if (netRole != NetRole.None)
				return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			if (string.IsNullOrEmpty(address))
				return NetworkConnectionError.EmptyConnectTarget;
			string host = address.Trim().ToLowerInvariant();
			// Only loopback addresses are accepted, and the server is then looked up among this
			// process's peers by port alone, unlike Unity, which connects to remote hosts over the
			// network.
			if (host != "127.0.0.1" && host != "localhost" && host != "::1")
			{
				Log("error: The connection request to " + address + ":" + port + " failed: only this machine's addresses (127.0.0.1, localhost, ::1) can be reached.");
				return NetworkConnectionError.ConnectionFailed;
			}
			netRole = NetRole.Connecting;
			netServer = All.FirstOrDefault(p => p != this && p.netRole == NetRole.Server && p.netPort == port);
			if (netServer == null)
				netInbox.Add(new NetMessage { kind = NetKind.Refused, error = NetworkConnectionError.ConnectionFailed });
			else
				netServer.netInbox.Add(new NetMessage { kind = NetKind.ConnectRequest, from = this });
			return NetworkConnectionError.NoError;
		}

		internal void NetClose(NetworkPlayer target, bool notify)
		{
			if (netRole == NetRole.Client && target.index == 0)
			{
				NetDisconnect();
				return;
			}
			Peer client = netRole == NetRole.Server ? netClients.Find(p => p.netPlayer == target.index) : null;
			if (client == null)
				return;
			netClients.Remove(client);
			client.netInbox.Add(new NetMessage { kind = NetKind.Disconnected, from = this, reason = notify ? NetworkDisconnection.Disconnected : NetworkDisconnection.LostConnection });
			netInbox.Add(new NetMessage { kind = NetKind.PlayerDisconnected, player = target.index });
		}

		internal void NetDisconnect()
		{
			if (netRole == NetRole.Server)
			{
				foreach (Peer client in netClients)
					client.netInbox.Add(new NetMessage { kind = NetKind.Disconnected, from = this, reason = NetworkDisconnection.Disconnected });
			}
			else if (netRole != NetRole.None)
			{
				if (netServer != null && netServer.netClients.Remove(this))
					netServer.netInbox.Add(new NetMessage { kind = NetKind.PlayerDisconnected, player = netPlayer });
			}
			else
				return;
			netInbox.RemoveAll(m => m.kind >= NetKind.Rpc || m.kind == NetKind.Accepted);
			NetReset();
			netInbox.Add(new NetMessage { kind = NetKind.Disconnected, reason = NetworkDisconnection.Disconnected });
		}

		void NetReset()
		{
			netRole = NetRole.None;
			netPlayer = -1;
			netServer = null;
			netClients.Clear();
			netBuffer.Clear();
		}

		void NetSend(List<Peer> to, NetMessage m, bool buffered)
		{
			foreach (Peer p in to)
				p.netInbox.Add(m);
			if (buffered)
				NetServerPeer?.netBuffer.Add(m);
		}

		internal void NetRpc(NetworkView view, string method, RPCMode mode, NetworkPlayer? target, object[] args)
		{
			NetFinishLevel();
			NetMessage m = new NetMessage { kind = NetKind.Rpc, sender = NetPlayer.index, time = NetworkTime, view = view.id, method = method, args = (object[])(args ?? new object[0]).Clone() };
			if (target.HasValue)
			{
				if (target.Value == NetPlayer)
					NetInvoke(view, m);
				else
					NetPeerOf(target.Value)?.netInbox.Add(m);
				return;
			}
			bool buffered = mode == RPCMode.OthersBuffered || mode == RPCMode.AllBuffered;
			if (mode == RPCMode.Server)
			{
				if (netRole == NetRole.Server)
					NetInvoke(view, m);
				else
					NetPeerOf(new NetworkPlayer(0))?.netInbox.Add(m);
				return;
			}
			NetSend(NetOthers(), m, buffered);
			if (mode == RPCMode.All || mode == RPCMode.AllBuffered)
				NetInvoke(view, m);
		}

		internal Object NetInstantiate(Object prefab, Vector3 position, Quaternion rotation)
		{
			NetFinishLevel();
			GameObject proto = prefab is GameObject g ? g : (prefab as Component)?.gameObject;
			if (proto == null)
				throw new ArgumentException("The prefab you want to instantiate is null.");
			NetworkViewID[] ids = new NetworkViewID[proto.GetComponentsInChildren<NetworkView>(true).Length];
			for (int i = 0; i < ids.Length; i++)
				ids[i] = NetworkViewID.Allocated(NetPlayer.index, ++netAllocated);
			GameObject root = null;
			Object copy = Object.Instantiate(prefab, position, rotation, r =>
			{
				root = r;
				NetAdopt(r, ids);
			});
			NetMessage m = new NetMessage { kind = NetKind.Instantiate, sender = NetPlayer.index, time = NetworkTime, prefab = proto.name, position = position, rotation = rotation, ids = ids };
			NetSend(NetOthers(), m, true);
			NetInstantiated(root, m);
			return copy;
		}

		void NetAdopt(GameObject root, NetworkViewID[] ids)
		{
			NetworkView[] views = root.GetComponentsInChildren<NetworkView>(true);
			for (int i = 0; i < views.Length && i < ids.Length; i++)
			{
				views[i].id = ids[i];
				NetRegister(views[i]);
			}
		}

		void NetInstantiated(GameObject root, NetMessage m)
		{
			if (root == null)
				return;
			NetworkMessageInfo info = new NetworkMessageInfo(new NetworkPlayer(m.sender), m.time, root.GetComponentInChildren<NetworkView>());
			foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true))
				if (!script.IsDestroyed)
					Messages.Call(script, "OnNetworkInstantiate", new object[] { info });
		}

		void NetRegister(NetworkView view)
		{
			netViews[view.id] = view;
			netGone.Remove(view.id);
		}

		bool NetRegistered(NetworkView view)
		{
			NetworkView known;
			return netViews.TryGetValue(view.id, out known) && ReferenceEquals(known, view);
		}

		static bool NetAlive(NetworkView view)
		{
			return view && view.gameObject && !view.gameObject.isPrefab;
		}

		NetworkView NetFind(NetworkViewID id)
		{
			NetworkView view;
			if (!netViews.TryGetValue(id, out view))
				return null;
			if (NetAlive(view))
				return view;
			NetForget(view);
			return null;
		}

		void NetForget(NetworkView view)
		{
			NetworkViewID id = view.id;
			if (!NetRegistered(view))
				return;
			netViews.Remove(id);
			if (id.scene)
				netLevelLeft[id.level] = NetworkTime;
			else
				netGone.Add(id);
			if (netRole == NetRole.Server)
				netBuffer.RemoveAll(m => m.view == id || (m.ids != null && m.ids.Contains(id)));
		}

		// Views made by a level build get scene ids once the build is over: in scene order, numbered after the
		// scene views still alive (kept with DontDestroyOnLoad), so every peer that builds the same level agrees.
		internal void NetFinishLevel()
		{
			if (BuildingLevel || (!netLevelPending && netSweptLevel == LoadedLevel))
				return;
			netLevelPending = false;
			netSweptLevel = LoadedLevel;
			int next = 1;
			foreach (NetworkView view in netViews.Values)
				if (view.id.scene && NetAlive(view))
					next = Math.Max(next, view.id.id + 1);
			foreach (GameObject go in SceneObjects)
				foreach (Component c in go.components.ToArray())
					if (c is NetworkView view && !c.IsDestroyed && !NetRegistered(view))
					{
						view.id = NetworkViewID.Scene(LoadedLevel, next++);
						NetRegister(view);
					}
		}

		partial void ObjectRemoved(GameObject go)
		{
			foreach (Component c in go.components)
				if (c is NetworkView view)
					NetForget(view);
		}

		partial void NetworkReceive()
		{
			NetFinishLevel();
			if (netInbox.Count == 0)
				return;
			List<NetMessage> batch = new List<NetMessage>(netInbox);
			netInbox.Clear();
			List<NetMessage> waiting = new List<NetMessage>();
			HashSet<NetworkViewID> blocked = new HashSet<NetworkViewID>();
			foreach (NetMessage m in batch)
			{
				// A level load takes time: what came after the message that started it is handled in the new level.
				if (pendingLevel.HasValue)
				{
					waiting.Add(m);
					continue;
				}
				switch (m.kind)
				{
					case NetKind.ServerInitialized:
						SendToAll("OnServerInitialized");
						break;
					case NetKind.ConnectRequest:
						NetAccept(m.from);
						break;
					case NetKind.Accepted:
						if (netRole == NetRole.Connecting && netServer == m.from)
						{
							netRole = NetRole.Client;
							SendToAll("OnConnectedToServer");
						}
						break;
					case NetKind.Refused:
						netRole = NetRole.None;
						netServer = null;
						SendToAll("OnFailedToConnect", m.error);
						break;
					case NetKind.PlayerDisconnected:
						SendToAll("OnPlayerDisconnected", new NetworkPlayer(m.player));
						break;
					case NetKind.Disconnected:
						if (m.from != null)
						{
							if (m.from != netServer)
								break;
							NetReset();
						}
						waiting.Clear();
						SendToAll("OnDisconnectedFromServer", m.reason);
						break;
					default:
						if (!NetDeliver(m, blocked))
							waiting.Add(m);
						break;
				}
			}
			netInbox.InsertRange(0, waiting);
		}

		void NetAccept(Peer client)
		{
			if (client.netRole != NetRole.Connecting || client.netServer != this)
				return;
			if (netRole != NetRole.Server || netClients.Count >= netMaxConnections)
			{
				client.netInbox.Add(new NetMessage { kind = NetKind.Refused, error = netRole == NetRole.Server ? NetworkConnectionError.TooManyConnectedPlayers : NetworkConnectionError.ConnectionFailed });
				return;
			}
			client.netPlayer = ++netNextClient;
			netClients.Add(client);
			client.netInbox.Add(new NetMessage { kind = NetKind.Accepted, from = this });
			client.netInbox.AddRange(netBuffer);
			SendToAll("OnPlayerConnected", new NetworkPlayer(client.netPlayer));
		}

		bool NetDeliver(NetMessage m, HashSet<NetworkViewID> blocked)
		{
			if (m.kind == NetKind.Instantiate)
			{
				GameObject prefab;
				if (!Prefabs.TryGetValue(m.prefab, out prefab) || !prefab)
					return false;
				if (m.ids.Length > 0 && (netGone.Contains(m.ids[0]) || NetFind(m.ids[0]) != null))
					return true;
				GameObject root = null;
				Object.Instantiate(prefab, m.position, m.rotation, r =>
				{
					root = r;
					NetAdopt(r, m.ids);
				});
				NetInstantiated(root, m);
				return true;
			}
			if (blocked.Contains(m.view))
				return false;
			NetworkView view = NetFind(m.view);
			if (view == null)
			{
				if (!NetWaits(m))
					return true;
				blocked.Add(m.view);
				return false;
			}
			if (m.kind == NetKind.Rpc)
				NetInvoke(view, m);
			else if (view.observed is MonoBehaviour script && script)
				Messages.Call(script, "OnSerializeNetworkView", new object[] { new BitStream(false, m.args), new NetworkMessageInfo(new NetworkPlayer(m.sender), m.time, view) });
			return true;
		}

		// A message for a view this peer has not got waits for it, unless the view was destroyed here: an
		// instantiated one is gone for good, a scene one when this peer is in its level or left it after the sending.
		bool NetWaits(NetMessage m)
		{
			NetworkViewID id = m.view;
			if (!id.scene)
				return !netGone.Contains(id);
			if (LoadedLevel == id.level)
				return false;
			double left;
			return !netLevelLeft.TryGetValue(id.level, out left) || m.time > left;
		}

		void NetInvoke(NetworkView view, NetMessage m)
		{
			GameObject go = view.gameObject;
			bool found = false;
			foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
			{
				MethodInfo method = RpcMethod(script.GetType(), m.method);
				if (method == null || script.IsDestroyed)
					continue;
				found = true;
				ParameterInfo[] parameters = method.GetParameters();
				List<object> args = new List<object>(m.args);
				if (parameters.Length == args.Count + 1 && parameters[args.Count].ParameterType == typeof(NetworkMessageInfo))
					args.Add(new NetworkMessageInfo(new NetworkPlayer(m.sender), m.time, view));
				if (parameters.Length != args.Count)
				{
					Log("error: RPC call failed because the function '" + m.method + "' in " + script.GetType().Name + " takes " + parameters.Length + " arguments, not " + m.args.Length);
					continue;
				}
				for (int i = 0; i < args.Count; i++)
					args[i] = Fit(args[i], parameters[i].ParameterType);
				Messages.Invoke(script, method, args.ToArray());
			}
			if (!found)
				Log("error: RPC call failed because the function '" + m.method + "' does not exist in any script attached to '" + go.name + "'");
		}

		static MethodInfo RpcMethod(Type type, string name)
		{
			MethodInfo found;
			if (rpcMethods.TryGetValue((type, name), out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.IsDefined(typeof(RPCAttribute), true));
			rpcMethods[(type, name)] = found;
			return found;
		}

		static object Fit(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value) || !(value is IConvertible))
				return value;
			try
			{
				if (type.IsEnum)
					return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return value;
			}
		}

		partial void NetworkSerialize()
		{
			NetFinishLevel();
			List<Peer> to = NetOthers();
			if (to.Count == 0)
				return;
			NetworkPlayer me = NetPlayer;
			// State goes out on every step, 1/DeltaTime = 50 times per simulated second, for each
			// enabled view this peer owns whose observed script writes values, unlike Unity, which
			// sends at the rate set by Network.sendRate.
			foreach (NetworkView view in netViews.Values.ToArray())
			{
				if (!NetAlive(view) || !view.enabled || view.id.owner != me || !(view.observed is MonoBehaviour script) || !script)
					continue;
				BitStream stream = new BitStream(true, null);
				Messages.Call(script, "OnSerializeNetworkView", new object[] { stream, new NetworkMessageInfo(me, NetworkTime, view) });
				if (stream.values.Count > 0)
					NetSend(to, new NetMessage { kind = NetKind.State, sender = me.index, time = NetworkTime, view = view.id, args = stream.values.ToArray() }, false);
			}
		}
	}
}
