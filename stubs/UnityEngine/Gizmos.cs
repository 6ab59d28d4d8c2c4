// Stand-in for the game engine (UnityEngine): Gizmos, recorded per peer as text while the peer's RecordGizmos is set; not the engine's code.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
			Record("line " + matrix.MultiplyPoint(from) + " " + matrix.MultiplyPoint(to));
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
			// The radius is written unscaled, ignoring any scale in matrix, while Unity draws the
			// sphere through the whole matrix.
			Record("sphere " + matrix.MultiplyPoint(center) + " " + radius.ToString("0.0##", System.Globalization.CultureInfo.InvariantCulture));
		}

		static void Record(string shape)
		{
			if (Peer.Current != null && Peer.Current.RecordGizmos)
			{
				Peer.Current.Gizmos.Add(shape + " " + ColorName(color));
			}
		}

		static string ColorName(Color c)
		{
			string[] names = { "red", "green", "blue", "white", "black", "yellow", "cyan", "magenta", "gray", "clear" };
			Color[] colors = { Color.red, Color.green, Color.blue, Color.white, Color.black, Color.yellow, Color.cyan, Color.magenta, Color.gray, Color.clear };
			for (int i = 0; i < names.Length; i++)
			{
				if (c == colors[i])
				{
					return names[i];
				}
			}
			return c.ToString();
		}
	}
}
