// Stand-in for the game engine (UnityEngine): GUIStyle, GUIStyleState and GUISkin (styles found by name); not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;

		internal GUIStyleState Copy()
		{
			return new GUIStyleState { background = background, textColor = textColor };
		}
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal = other.normal.Copy();
			hover = other.hover.Copy();
			active = other.active.Copy();
		}

		public static implicit operator GUIStyle(string str)
		{
			return GUI.skin.GetStyle(str);
		}
	}

	public class GUISkin : Object
	{
		static readonly HashSet<string> warned = new HashSet<string>();
		internal static readonly GUISkin Default = new GUISkin { name = "default" };

		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle textArea = new GUIStyle { name = "textarea" };
		public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];

		/// <summary>
		/// Only four built-in styles exist here; Unity's skin also has toggle, window, text field,
		/// scroll view and slider styles.
		/// </summary>
		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { box, label, button, textArea })
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
					return s;
			foreach (GUIStyle s in customStyles ?? new GUIStyle[0])
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
					return s;
			return null;
		}

		/// <summary>
		/// Warns only once per skin and style name in this stub, and returns a fresh style under
		/// that name; Unity warns on every call.
		/// </summary>
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle found = FindStyle(styleName);
			if (found != null)
				return found;
			if (warned.Add(name + "/" + styleName) && Peer.Current != null)
				Peer.Current.Log("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return new GUIStyle { name = styleName };
		}
	}
}
