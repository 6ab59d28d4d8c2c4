/*
 * Shows every custom style of a GUISkin as a row with Duplicate and Delete buttons and previews of
 * a label, box, button and disabled controls, plus a button that sorts the styles by name. Changes
 * replace skin.customStyles with a new or reordered array, so they act on the assigned skin
 * itself.
 */
using UnityEngine;
using System;

public class SkinHelper : MonoBehaviour {
	#region Public Fields
	public GUISkin skin;
	#endregion
	#region Private Fields

	private Vector2 scrollView;
	private Rect area;
	private string customText = "Button";
	
	#endregion
    #region MessageHandlers
	
	void OnGUI()
	{
		// Make it easy to see what we are doing
		if (skin == null)
		{
			GUILayout.Label("No skin set for SkinHelper");
			return;
		}
		area = new Rect(0, 0, Screen.width, Screen.height);
		GUILayout.BeginArea(area);
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Skin: "+skin.name);
		GUILayout.Label("Custom Styles: "+skin.customStyles.Length);
		if (GUILayout.Button("Sort by name"))
			Array.Sort(skin.customStyles, StyleComparer);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal("Box");
		GUILayout.Label("Custom Styles", GUILayout.Width(area.width*0.2f));
		Rect dupRect = GUILayoutUtility.GetRect(new GUIContent("Duplicate"), "Button");
		Rect remRect = GUILayoutUtility.GetRect(new GUIContent("Delete"), "Button");
		// The "Operations" heading spans both rectangles reserved for the per-row Duplicate and
		// Delete buttons, so it sits over those columns.
		Rect opPos = new Rect(dupRect.x, dupRect.y, dupRect.width+remRect.width, dupRect.height);
		GUI.Label(opPos, "Operations");
		GUILayout.Label("Examples");
		GUILayout.FlexibleSpace();
		GUILayout.Label("Custom Text:");
		customText = GUILayout.TextArea(customText);
		GUILayout.EndHorizontal();
		scrollView = GUILayout.BeginScrollView(scrollView);
		GUILayout.BeginVertical();
		foreach (GUIStyle style in skin.customStyles)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(style.name, GUILayout.Width(area.width*0.2f));
			if (GUILayout.Button("Duplicate"))
				DuplicateStyle(style);
			if (GUILayout.Button("Delete"))
				RemoveStyle(style);
			GUILayout.Label("Label", style);
			GUILayout.FlexibleSpace();
			GUILayout.Box("Box", style);
			GUILayout.FlexibleSpace();
			GUILayout.Button(customText, style);
			GUILayout.FlexibleSpace();
			GUI.enabled = false;
			GUILayout.Box("Disabled Box", style);
			GUILayout.FlexibleSpace();
			GUILayout.Button("Disabled Button", style);
			GUILayout.FlexibleSpace();
			// Re-enabled before the row ends so the next row's Duplicate and Delete buttons stay
			// clickable.
			GUI.enabled = true;
			GUILayout.EndHorizontal();
		}
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
		GUILayout.EndArea();	
	}

	private int StyleComparer(GUIStyle x, GUIStyle y)
	{
		return String.Compare(x.name, y.name);
	}	

	private void RemoveStyle(GUIStyle style)
	{
		// Find style using reference equality
		int index = Array.IndexOf(skin.customStyles, style);
		if (index < 0)
			return;
		// Shifts later styles down one slot over the removed one; for [A,B,C] removing B gives
		// [A,C,C], and the resize then drops the trailing C.
		for (int i=index+1; i<skin.customStyles.Length; ++i)
			skin.customStyles[i-1] = skin.customStyles[i];
		GUIStyle[] styles = skin.customStyles;
		Array.Resize(ref styles, styles.Length-1);
		skin.customStyles = styles;
	}
	
	private void DuplicateStyle(GUIStyle style)
	{
		GUIStyle[] styles = skin.customStyles;
		Array.Resize(ref styles, styles.Length+1);
		// Array.Resize makes a new array, so it is assigned back to the skin before the copy is
		// stored in its last slot.
		skin.customStyles = styles;
		skin.customStyles[skin.customStyles.Length-1] = 
			new GUIStyle(style) {name = style.name+" Copy"};
	}
	
    #endregion
}
