// Stand-in for the game engine (UnityEngine): immediate-mode GUI calls, recorded on the peer's screen; not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		struct Group
		{
			public float X, Y;
			public bool Clipped;
			public Rect Clip;
		}

		static readonly List<Group> groups = new List<Group>();
		static GUISkin currentSkin;
		internal static bool InPass;
		internal static int ButtonCount;
		internal static int ClickedButton = -1;

		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static int depth;
		public static bool enabled = true;

		public static GUISkin skin
		{
			get { return currentSkin ?? GUISkin.Default; }
			set { currentSkin = value; }
		}

		internal static void Reset()
		{
			matrix = Matrix4x4.identity;
			depth = 0;
			enabled = true;
			currentSkin = null;
			groups.Clear();
			GUILayout.Reset();
		}

		static Group Top
		{
			get { return groups.Count > 0 ? groups[groups.Count - 1] : new Group(); }
		}

		internal static Vector2 Unclip(Vector2 p)
		{
			Group g = Top;
			return new Vector2(p.x + g.X, p.y + g.Y);
		}

		/// <summary>
		/// A rotated or sheared matrix is recorded as the axis-aligned box around the four
		/// transformed corners, whereas Unity draws the rotated rectangle itself.
		/// </summary>
		static Rect ToScreen(Rect r)
		{
			Group g = Top;
			float x = r.x + g.X, y = r.y + g.Y;
			Vector3[] corners =
			{
				matrix.MultiplyPoint3x4(new Vector3(x, y, 0)),
				matrix.MultiplyPoint3x4(new Vector3(x + r.width, y, 0)),
				matrix.MultiplyPoint3x4(new Vector3(x, y + r.height, 0)),
				matrix.MultiplyPoint3x4(new Vector3(x + r.width, y + r.height, 0))
			};
			float minX = corners[0].x, maxX = minX, minY = corners[0].y, maxY = minY;
			foreach (Vector3 c in corners)
			{
				minX = Math.Min(minX, c.x);
				maxX = Math.Max(maxX, c.x);
				minY = Math.Min(minY, c.y);
				maxY = Math.Max(maxY, c.y);
			}
			return new Rect(minX, minY, maxX - minX, maxY - minY);
		}

		internal static GuiDraw Record(string kind, Rect position, string text, Texture image, GUIStyle style)
		{
			Peer peer = Peer.Current;
			// Outside a pass the call is dropped and a button gives false; Unity throws when GUI
			// functions are called outside OnGUI.
			if (!InPass || peer == null)
				return null;
			Texture shown = image != null ? image : style != null && style.normal != null ? style.normal.background : null;
			Group g = Top;
			GuiDraw d = new GuiDraw
			{
				Kind = kind,
				Rect = ToScreen(position),
				Text = text ?? "",
				Image = shown != null ? shown.name : null,
				Style = style != null ? style.name ?? "" : null,
				Enabled = enabled,
				Depth = depth,
				Clipped = g.Clipped,
				Clip = g.Clip
			};
			peer.ScreenDraws.Add(d);
			return d;
		}

		internal static void Place(GuiDraw d, Rect position)
		{
			if (d != null)
				d.Rect = ToScreen(position);
		}

		internal static bool DoButton(Rect position, string text, Texture image, GUIStyle style)
		{
			GuiDraw d = Record("Button", position, text, image, style);
			if (d == null)
				return false;
			d.ButtonIndex = ButtonCount++;
			return d.Enabled && d.ButtonIndex == ClickedButton;
		}

		public static void Label(Rect position, string text) => Record("Label", position, text, null, skin.label);
		public static void Label(Rect position, Texture image) => Record("Label", position, "", image, skin.label);
		public static void Label(Rect position, string text, GUIStyle style) => Record("Label", position, text, null, style);

		public static void Box(Rect position, string text) => Record("Box", position, text, null, skin.box);
		public static void Box(Rect position, string text, GUIStyle style) => Record("Box", position, text, null, style);
		public static bool Button(Rect position, Texture image) => DoButton(position, "", image, skin.button);
		public static bool Button(Rect position, string text, GUIStyle style) => DoButton(position, text, null, style);
		public static bool Button(Rect position, Texture image, GUIStyle style) => DoButton(position, "", image, style);

		public static void DrawTexture(Rect position, Texture image) => Record("Texture", position, "", image, null);

		public static void BeginGroup(Rect position)
		{
			Group parent = Top;
			Rect clip = ToScreen(new Rect(position.x, position.y, position.width, position.height));
			if (parent.Clipped)
			{
				float x = Math.Max(clip.x, parent.Clip.x), y = Math.Max(clip.y, parent.Clip.y);
				float xMax = Math.Min(clip.x + clip.width, parent.Clip.x + parent.Clip.width);
				float yMax = Math.Min(clip.y + clip.height, parent.Clip.y + parent.Clip.height);
				clip = new Rect(x, y, Math.Max(0, xMax - x), Math.Max(0, yMax - y));
			}
			groups.Add(new Group { X = parent.X + position.x, Y = parent.Y + position.y, Clipped = true, Clip = clip });
		}

		public static void EndGroup()
		{
			if (groups.Count > 0)
				groups.RemoveAt(groups.Count - 1);
		}
	}

	public class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector2 p = GUI.Unclip(pivotPoint);
			GUI.matrix = Matrix4x4.TRS(new Vector3(p.x, p.y, 0), Quaternion.Euler(0, 0, angle), Vector3.one)
				* Matrix4x4.TRS(new Vector3(-p.x, -p.y, 0), Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	/// <summary>The event of the GUI pass running now: a step's first pass repaints; a click adds a MouseDown and a Layout pass.</summary>
	public class Event
	{
		public static readonly Event current = new Event();
		public EventType type = EventType.Repaint;
	}

	public class GUIContent
	{
		public string text = "";

		public GUIContent()
		{
		}

		public GUIContent(string text)
		{
			this.text = text;
		}
	}
}
