// Stand-in for the game engine (UnityEngine): the Rect value type; not the engine's code.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Rect : IEquatable<Rect>
	{
		float m_x;
		float m_y;
		float m_width;
		float m_height;

		public Rect(float x, float y, float width, float height)
		{
			m_x = x;
			m_y = y;
			m_width = width;
			m_height = height;
		}

		public float x { get { return m_x; } set { m_x = value; } }
		public float y { get { return m_y; } set { m_y = value; } }
		public float width { get { return m_width; } set { m_width = value; } }
		public float height { get { return m_height; } set { m_height = value; } }

		public float xMin
		{
			// For a negative width this gives x + width, while Unity's xMin always returns x
			// itself. xMax and the y pair differ in the same way.
			get { return Math.Min(m_x, m_x + m_width); }
			set { float xmax = xMax; m_x = value; m_width = xmax - m_x; }
		}

		public float yMin
		{
			get { return Math.Min(m_y, m_y + m_height); }
			set { float ymax = yMax; m_y = value; m_height = ymax - m_y; }
		}

		public float xMax
		{
			get { return Math.Max(m_x, m_x + m_width); }
			set { m_width = value - m_x; }
		}

		public float yMax
		{
			get { return Math.Max(m_y, m_y + m_height); }
			set { m_height = value - m_y; }
		}

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public static bool operator ==(Rect a, Rect b)
		{
			return a.m_x == b.m_x && a.m_y == b.m_y && a.m_width == b.m_width && a.m_height == b.m_height;
		}

		public static bool operator !=(Rect a, Rect b)
		{
			return !(a == b);
		}

		public bool Equals(Rect other)
		{
			return this == other;
		}

		public override bool Equals(object other)
		{
			return other is Rect && this == (Rect)other;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(m_x, m_y, m_width, m_height);
		}

		public override string ToString()
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			return "(x:" + m_x.ToString("F2", c) + ", y:" + m_y.ToString("F2", c) + ", width:" + m_width.ToString("F2", c) + ", height:" + m_height.ToString("F2", c) + ")";
		}
	}
}
