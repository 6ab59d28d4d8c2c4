using UnityEngine;

/// <summary>
/// The renderers of a soldier's weapon model: team texture, glow while carrying a charge (alpha 1,
/// as SetPlayerModelColorScript does for the body) and hiding, for passengers.
/// </summary>
public class WeaponModelGraphicsScript : MonoBehaviour
{
	public Texture redTexture;
	public Texture blueTexture;

	private Renderer[] GetRenderers()
	{
		return GetComponentsInChildren<Renderer>();
	}

	/// <summary>
	/// Teams other than Red and Blue keep the model's texture.
	/// </summary>
	public void SetTexture(Team team)
	{
		Texture tex = null;
		if (team == Team.Red)
		{
			tex = redTexture;
		}
		else if (team == Team.Blue)
		{
			tex = blueTexture;
		}
		if (tex == null)
		{
			return;
		}
		foreach (Renderer r in GetRenderers())
		{
			r.material.mainTexture = tex;
		}
	}

	public void EnableGlow()
	{
		SetGlowAlpha(1.0f);
	}

	public void DisableGlow()
	{
		SetGlowAlpha(0.0f);
	}

	private void SetGlowAlpha(float alpha)
	{
		foreach (Renderer r in GetRenderers())
		{
			Color c = r.material.color;
			r.material.color = new Color(c.r, c.g, c.b, alpha);
		}
	}

	public void HideMyself()
	{
		foreach (Renderer r in GetRenderers())
		{
			r.enabled = false;
		}
	}

	public void ShowMyself()
	{
		foreach (Renderer r in GetRenderers())
		{
			r.enabled = true;
		}
	}
}
