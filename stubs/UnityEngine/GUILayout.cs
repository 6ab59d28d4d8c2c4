// Stand-in for the game engine (UnityEngine): GUILayout as a plain flow layout (rows, columns, 20 px lines); not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUILayoutOption
	{
		internal float width = -1;
	}

	public class GUILayout
	{
		internal const float LineHeight = 20;
		const float CharWidth = 8;

		class LayoutGroup
		{
			public bool Horizontal, Area;
			public float X, Y, Width, CursorX, CursorY, Height;
			public GuiDraw Box;
		}

		static readonly List<LayoutGroup> stack = new List<LayoutGroup>();

		internal static void Reset()
		{
			stack.Clear();
		}

		static LayoutGroup Top
		{
			get
			{
				if (stack.Count == 0)
					stack.Add(new LayoutGroup { Width = Peer.Current != null ? Peer.Current.ScreenWidth : 0 });
				return stack[stack.Count - 1];
			}
		}

		internal static float ContentWidth(string text)
		{
			return Math.Max((text ?? "").Length * CharWidth + CharWidth, LineHeight);
		}

		internal static Rect Next(float contentWidth, GUILayoutOption[] options)
		{
			LayoutGroup g = Top;
			float w = g.Horizontal ? contentWidth : g.Width;
			foreach (GUILayoutOption o in options ?? new GUILayoutOption[0])
				if (o.width >= 0)
					w = o.width;
			Rect r;
			if (g.Horizontal)
			{
				r = new Rect(g.CursorX, g.Y, w, LineHeight);
				g.CursorX += w;
				g.Height = Math.Max(g.Height, LineHeight);
			}
			else
			{
				r = new Rect(g.X, g.CursorY, w, LineHeight);
				g.CursorY += LineHeight;
			}
			return r;
		}

		static void Begin(bool horizontal, GUIStyle style, float scrollX, float scrollY)
		{
			LayoutGroup p = Top;
			float x = p.Horizontal ? p.CursorX : p.X, y = p.Horizontal ? p.Y : p.CursorY;
			float w = p.Horizontal ? Math.Max(0, p.X + p.Width - p.CursorX) : p.Width;
			LayoutGroup g = new LayoutGroup { Horizontal = horizontal, X = x - scrollX, Y = y - scrollY, Width = w };
			g.CursorX = g.X;
			g.CursorY = g.Y;
			if (style != null)
				g.Box = GUI.Record("Box", new Rect(x, y, w, LineHeight), "", null, style);
			stack.Add(g);
		}

		static void End()
		{
			if (stack.Count == 0 || Top.Area)
				return;
			LayoutGroup g = stack[stack.Count - 1];
			stack.RemoveAt(stack.Count - 1);
			float w = g.Horizontal ? g.CursorX - g.X : g.Width, h = g.Horizontal ? g.Height : g.CursorY - g.Y;
			if (g.Box != null)
				GUI.Place(g.Box, new Rect(g.X, g.Y, w, h));
			LayoutGroup p = Top;
			if (p.Horizontal)
			{
				p.CursorX += w;
				p.Height = Math.Max(p.Height, h);
			}
			else
				p.CursorY += h;
		}

		public static void BeginArea(Rect screenRect)
		{
			GUI.BeginGroup(screenRect);
			stack.Add(new LayoutGroup { Area = true, Width = screenRect.width });
		}

		public static void EndArea()
		{
			while (stack.Count > 0 && !stack[stack.Count - 1].Area)
				stack.RemoveAt(stack.Count - 1);
			if (stack.Count > 0)
			{
				stack.RemoveAt(stack.Count - 1);
				GUI.EndGroup();
			}
		}

		/// <summary>
		/// The options are ignored in this stub, so a row or column takes its parent's remaining
		/// width; Unity applies them.
		/// </summary>
		public static void BeginVertical(params GUILayoutOption[] options) => Begin(false, null, 0, 0);
		public static void EndVertical() => End();
		public static void BeginHorizontal(params GUILayoutOption[] options) => Begin(true, null, 0, 0);
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) => Begin(true, style, 0, 0);
		public static void EndHorizontal() => End();

		/// <summary>
		/// Shifts the content by the offset but draws no scrollbars, clips nothing and returns the
		/// position unchanged; Unity returns it as the user scrolls.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			Begin(false, null, scrollPosition.x, scrollPosition.y);
			return scrollPosition;
		}

		public static void EndScrollView() => End();

		/// <summary>
		/// Empty in this stub; Unity inserts space that stretches to push neighbouring controls
		/// apart.
		/// </summary>
		public static void FlexibleSpace()
		{
		}

		public static void Label(string text, params GUILayoutOption[] options) => Label(text, GUI.skin.label, options);
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Label(Next(ContentWidth(text), options), text, style);
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Box(Next(ContentWidth(text), options), text, style);

		public static bool Button(string text, params GUILayoutOption[] options) => Button(text, GUI.skin.button, options);
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Button(Next(ContentWidth(text), options), text, style);

		/// <summary>
		/// Drawn as a box, and the text comes back unchanged; Unity shows an editable field and
		/// returns what the user typed.
		/// </summary>
		public static string TextArea(string text, params GUILayoutOption[] options)
		{
			GUI.Box(Next(ContentWidth(text), options), text, GUI.skin.textArea);
			return text;
		}

		public static GUILayoutOption Width(float width) => new GUILayoutOption { width = width };
	}

	public class GUILayoutUtility
	{
		public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUILayout.Next(GUILayout.ContentWidth(content.text), options);
		}
	}
}
