// Stand-in for the game engine (UnityEngine): NetworkPlayer, NetworkViewID, NetworkMessageInfo and BitStream; not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct NetworkPlayer : IEquatable<NetworkPlayer>
	{
		internal int index;

		internal NetworkPlayer(int index)
		{
			this.index = index;
		}

		public bool Equals(NetworkPlayer other)
		{
			return index == other.index;
		}

		public override bool Equals(object other)
		{
			return other is NetworkPlayer p && Equals(p);
		}

		public override int GetHashCode()
		{
			return index;
		}

		public static bool operator ==(NetworkPlayer a, NetworkPlayer b)
		{
			return a.index == b.index;
		}

		public static bool operator !=(NetworkPlayer a, NetworkPlayer b)
		{
			return a.index != b.index;
		}

		public override string ToString()
		{
			return index.ToString();
		}
	}

	public struct NetworkViewID : IEquatable<NetworkViewID>
	{
		internal int id;
		internal int ownerIndex;
		internal int level;
		internal bool scene;

		internal static NetworkViewID Scene(int level, int id)
		{
			return new NetworkViewID { id = id, level = level, scene = true };
		}

		internal static NetworkViewID Allocated(int owner, int id)
		{
			return new NetworkViewID { id = id, ownerIndex = owner };
		}

		public NetworkPlayer owner
		{
			get { return new NetworkPlayer(scene ? 0 : ownerIndex); }
		}

		public bool Equals(NetworkViewID other)
		{
			return id == other.id && ownerIndex == other.ownerIndex && level == other.level && scene == other.scene;
		}

		public override bool Equals(object other)
		{
			return other is NetworkViewID v && Equals(v);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(id, ownerIndex, level, scene);
		}

		public static bool operator ==(NetworkViewID a, NetworkViewID b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(NetworkViewID a, NetworkViewID b)
		{
			return !a.Equals(b);
		}

		public override string ToString()
		{
			if (scene)
				return "SceneID: " + id + " Level Prefix: " + level;
			return id == 0 ? "Unassigned" : "AllocatedID: " + id + " Owner: " + ownerIndex;
		}
	}

	public struct NetworkMessageInfo
	{
		readonly NetworkPlayer from;
		readonly double time;
		/// <summary>
		/// The view is stored but not exposed, unlike Unity's NetworkMessageInfo, which offers it
		/// as networkView.
		/// </summary>
		readonly NetworkView view;

		internal NetworkMessageInfo(NetworkPlayer sender, double timestamp, NetworkView networkView)
		{
			from = sender;
			time = timestamp;
			view = networkView;
		}

		public NetworkPlayer sender
		{
			get { return from; }
		}

		public double timestamp
		{
			get { return time; }
		}
	}

	public sealed class BitStream
	{
		internal readonly List<object> values;
		readonly bool writing;
		int read;

		internal BitStream(bool writing, object[] values)
		{
			this.writing = writing;
			this.values = values == null ? new List<object>() : new List<object>(values);
		}

		public bool isWriting
		{
			get { return writing; }
		}

		void Pass<T>(ref T value)
		{
			if (writing)
				values.Add(value);
			else if (read < values.Count && values[read++] is T v)
				value = v;
		}

		/// <summary>
		/// Only char, Vector3 and Quaternion can be serialized here; Unity's BitStream also has
		/// overloads for bool, short, int, float, NetworkPlayer and NetworkViewID.
		/// </summary>
		public void Serialize(ref char value)
		{
			Pass(ref value);
		}

		public void Serialize(ref Vector3 value)
		{
			Pass(ref value);
		}

		public void Serialize(ref Quaternion value)
		{
			Pass(ref value);
		}
	}
}
