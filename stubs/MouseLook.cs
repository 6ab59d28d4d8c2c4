// Stands in for the engine's standard mouse-look script (written for this project from its callers); not the engine's code.
using UnityEngine;

/// <summary>
/// Turns its transform from the mouse: Mouse X turns it about the vertical axis by sensitivityX,
/// Mouse Y tilts it up and down by sensitivityY within minimumY..maximumY degrees. axes limits it
/// to one of them, so a body can take the turn and its camera the tilt whatever the sensitivities.
/// </summary>
public class MouseLook : MonoBehaviour
{
	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 3.0f;
	public float sensitivityY = 3.0f;
	public float minimumY = -60.0f;
	public float maximumY = 60.0f;

	void Update()
	{
		float turn = axes == RotationAxes.MouseY ? 0 : Input.GetAxis("Mouse X") * sensitivityX;
		float tilt = axes == RotationAxes.MouseX ? 0 : Input.GetAxis("Mouse Y") * sensitivityY;
		if (turn == 0 && tilt == 0)
		{
			return;
		}

		// Read back each frame, so a rotation set by others (a respawn) is kept.
		Vector3 angles = transform.localEulerAngles;
		float pitch = angles.x > 180.0f ? angles.x - 360.0f : angles.x;
		pitch = Mathf.Clamp(pitch - tilt, -maximumY, -minimumY);
		transform.localRotation = Quaternion.Euler(pitch, angles.y + turn, angles.z);
	}
}
