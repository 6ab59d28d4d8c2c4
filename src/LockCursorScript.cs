using UnityEngine;

/// <summary>
/// Keeps the cursor locked and hidden while playing, and frees it while unlockCursorForDebugging
/// is set or the player is typing in chat. Only the local player's copy touches the cursor.
/// </summary>
public class LockCursorScript : MonoBehaviour
{
	public bool unlockCursorForDebugging = false;

	private bool isChatting = false;

	public void ShowCursorForChat()
	{
		isChatting = true;
		UpdateCursor();
	}

	public void HideCursorForChat()
	{
		isChatting = false;
		UpdateCursor();
	}

	void Update()
	{
		UpdateCursor();
	}

	void UpdateCursor()
	{
		if(networkView != null && !networkView.isMine)
		{
			return;
		}

		bool isCursorFree = unlockCursorForDebugging || isChatting;

		Screen.lockCursor = !isCursorFree;
		Screen.showCursor = isCursorFree;
	}
}
