using UnityEngine;

public class FPS_Crosshair : MonoBehaviour
{
    public Texture2D crosshairTexture;
    /// <summary>
    /// GUI rectangle in pixels from the screen's top-left corner.
    /// </summary>
    public Rect position;

    void OnGUI()
    {
        // Draw the crosshair at the configured position
        GUI.DrawTexture(position, crosshairTexture);
    }
}
