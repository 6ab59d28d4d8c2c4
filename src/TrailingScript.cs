using UnityEngine;

/// <summary>
/// Colours the racer's exhaust trail in its team's colour, keeping each
/// material's alpha.
/// </summary>
public class TrailingScript : MonoBehaviour
{
	public Color redColor = Color.red;
	public Color blueColor = Color.blue;

	public void SetColor(Team team)
	{
		Color teamColor;
		if (team == Team.Red)
		{
			teamColor = redColor;
		}
		else if (team == Team.Blue)
		{
			teamColor = blueColor;
		}
		else
		{
			// Teams other than Red and Blue keep the effect's colour.
			return;
		}

		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			float alpha = r.material.color.a;
			r.material.color = new Color(teamColor.r, teamColor.g, teamColor.b, alpha);
		}
	}
}
