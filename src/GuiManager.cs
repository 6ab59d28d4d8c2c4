/*
 * Tracks the mouse each frame and passes its position, left-button state and frame time to every
 * registered GUI object, while subclasses draw in OnGUI. Awake creates the list, so AddGuiObject
 * only works after Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class GuiManager
	: MonoBehaviour
{
	public GUIStyle defaultGuiStyle;

	protected IntPair mousePosition;
	protected bool isMouseLeftDown;

	protected List<GuiObject> guiObjects;

	private void Awake()
	{
		// Flips y to a top-left origin: with a 600-pixel screen, a mouse y of 100 becomes 500.
		mousePosition = new IntPair((int)Input.mousePosition.x, Screen.height - (int)Input.mousePosition.y);
		isMouseLeftDown = Input.GetMouseButton(0);

		guiObjects = new List<GuiObject>();
	}

	private void Update()
	{

		mousePosition.x = (int)Input.mousePosition.x;
		mousePosition.y = Screen.height - (int)Input.mousePosition.y;
		isMouseLeftDown = Input.GetMouseButton(0);
		
		foreach(GuiObject gui in guiObjects)
		{
			gui.Update((int)Input.mousePosition.x, Screen.height - (int)Input.mousePosition.y,
						Input.GetMouseButton(0),
						Time.deltaTime);
		}
	}

	public void AddGuiObject(GuiObject _object)
	{
		guiObjects.Add(_object);
	}

	public abstract void OnGUI();
}
