using UnityEngine;

public class MathS
{
	/// <summary>
	/// t is not clamped, so values outside 0 to 1 run past the ends.
	/// </summary>
	public static Vector2 Vector2Lerp(Vector2 from, Vector2 to, float t)
	{
		return new Vector2(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t);
	}
}
