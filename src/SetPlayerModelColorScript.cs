/*
 * Colors a player by team. SetColorBasedOnMode picks the model according to which player script
 * the object has, then sets the main texture on its renderers. For racers, it also recolors the
 * turbo and exhaust effects. An object with both scripts is handled as an FPS player, and one with
 * neither is left unchanged.
 */
using UnityEngine;

public class SetPlayerModelColorScript : MonoBehaviour 
{
	public Texture redTex;
	public Texture blueTex;
	
	public void SetColorBasedOnMode(GameObject player)
	{
		Transform curModelTransform = null;

		NetworkFPSPlayerScript myFPSScript = player.GetComponent<NetworkFPSPlayerScript>();
		NetworkRacerPlayerScript myRacerScript = player.GetComponent<NetworkRacerPlayerScript>();
		if (myFPSScript != null)
		{
			curModelTransform = player.transform.Find("Model");
			SetPlayerTexture(myFPSScript.GetTeam(), curModelTransform);
		}
		else if (myRacerScript != null)
		{
			curModelTransform = player.transform.Find("Model/Body");
			SetPlayerTexture(myRacerScript.GetTeam(), curModelTransform);
			SetRacerChargeEffectColor(player, myRacerScript);
		}
	}
	
	public void SetPlayerModelColor(Team myTeam, Transform myModel, bool isGlowing)
	{
		// myTeam is not used here; each child renderer's alpha is set to 1 when glowing and to 0
		// otherwise, and its RGB is kept.
		Renderer[] tempRenderList = myModel.GetComponentsInChildren<Renderer>();
		foreach (Renderer tempRendererPart in tempRenderList)
		{
			if (isGlowing)
			{
				Color temp = tempRendererPart.material.color;
				tempRendererPart.material.color = new Color(temp[0], temp[1], temp[2], 1.0f);
			}
			else
			{
				Color temp = tempRendererPart.material.color;
				tempRendererPart.material.color = new Color(temp[0], temp[1], temp[2], 0.0f);
			}
		}
	}

	public void SetPlayerTexture(Team myTeam, Transform myModel)
	{
		Renderer[] tempRenderList = myModel.GetComponentsInChildren<Renderer>();
		foreach (Renderer tempRendererPart in tempRenderList)
		{
			// Renderers tagged FPSWeaponModel keep their texture, and teams other than Red or Blue
			// leave every texture as it was.
			if(tempRendererPart.gameObject.tag != "FPSWeaponModel")
			{
				if (myTeam == Team.Red)
				{
					tempRendererPart.material.mainTexture = redTex;
				}
				else if (myTeam == Team.Blue)
				{
					tempRendererPart.material.mainTexture = blueTex;
				}
			}
		}
	}

	// To set Particle System colors based on team
	void SetRacerChargeEffectColor(GameObject player, NetworkRacerPlayerScript racerPlayerScript)
	{
		// Turbo Arrow color (Red/Blue)
		OnBonnetScript bonnetScript = player.GetComponentInChildren<OnBonnetScript>();
		// A missing effect script only prints a message, so the other effect is still colored.
		if(bonnetScript)
		{
			bonnetScript.SetColor(racerPlayerScript.GetTeam());
		}
		else
		{
			print("OnBonnetScript not found in Racer player. No such particle effect when collecting charges.");
		}

		// Pipe Exhaust color (Red/Blue)
		TrailingScript trailingScript = player.GetComponentInChildren<TrailingScript>();
		if(trailingScript)
		{
			trailingScript.SetColor(racerPlayerScript.GetTeam());
		}
		else
		{
			print("TrailingScript not found in Racer player. No such particle effect when collecting charges.");
		}
	}
}
