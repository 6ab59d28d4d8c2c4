// Stand-in for the game engine (UnityEngine): the peer's GUI pass (OnGUI, recorded screen, clicks); not the engine's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public class GuiDraw
	{
		public string Kind;
		public Rect Rect;
		public string Text;
		public string Image;
		public string Style;
		public bool Enabled;
		public int Depth;
		internal bool Clipped;
		internal Rect Clip;
		internal int ButtonIndex = -1;

		static bool Inside(Rect r, float x, float y)
		{
			return x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height;
		}

		public bool Contains(float x, float y)
		{
			return Inside(Rect, x, y) && (!Clipped || Inside(Clip, x, y));
		}

		public bool Visible
		{
			get
			{
				return !Clipped || Math.Min(Rect.x + Rect.width, Clip.x + Clip.width) > Math.Max(Rect.x, Clip.x)
					&& Math.Min(Rect.y + Rect.height, Clip.y + Clip.height) > Math.Max(Rect.y, Clip.y);
			}
		}

		static string Int(float v)
		{
			return ((int)MathF.Round(v, MidpointRounding.AwayFromZero)).ToString(CultureInfo.InvariantCulture);
		}

		public override string ToString()
		{
			string text = Text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r");
			return Kind + " " + Int(Rect.x) + " " + Int(Rect.y) + " " + Int(Rect.width) + " " + Int(Rect.height) + " \"" + text + "\""
				+ (Image != null ? " image=" + Image : "") + (Style != null ? " style=" + Style : "") + (Enabled ? "" : " disabled");
		}
	}

	public partial class Peer
	{
		public readonly List<GuiDraw> ScreenDraws = new List<GuiDraw>();

		public string ScreenText()
		{
			StringBuilder sb = new StringBuilder("ambient " + AmbientLight + (LockCursor ? ", cursor locked\n" : ", cursor free\n"));
			foreach (GuiDraw d in ScreenDraws)
				if (d.Visible)
					sb.Append(d).Append('\n');
			return sb.ToString();
		}

		partial void GuiStep()
		{
			// Each step runs OnGUI once with a Repaint event, and adds a MouseDown pass and a
			// Layout pass only when a click lands on an enabled button, unlike Unity, which sends
			// OnGUI a Layout event ahead of each other event in every frame.
			GuiPass(-1, EventType.Repaint);
			if (PendingClick == null)
				return;
			Vector2 p = PendingClick.Value;
			GuiDraw target = null;
			foreach (GuiDraw d in ScreenDraws)
				if (d.Kind == "Button" && d.Enabled && d.Contains(p.x, p.y) && (target == null || d.Depth <= target.Depth))
					target = d;
			if (target != null)
			{
				GuiPass(target.ButtonIndex, EventType.MouseDown);
				GuiPass(-1, EventType.Layout);
			}
		}

		void GuiPass(int clickedButton, EventType type)
		{
			Event.current.type = type;
			ScreenDraws.Clear();
			List<MonoBehaviour> scripts = new List<MonoBehaviour>(ActiveScripts);
			GUI.ButtonCount = 0;
			GUI.ClickedButton = clickedButton;
			GUI.InPass = true;
			try
			{
				foreach (MonoBehaviour script in scripts)
				{
					if (script == null)
						continue;
					GUI.Reset();
					Messages.Call(script, "OnGUI", new object[0]);
				}
			}
			finally
			{
				GUI.InPass = false;
				GUI.ClickedButton = -1;
				GUI.Reset();
			}
		}
	}
}
