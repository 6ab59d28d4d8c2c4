/*
 * Shows a floating name label for a player. Start finds the local player's camera transform, and
 * Update turns the label toward it every frame. SetText and SetColor change the child text mesh.
 */
using UnityEngine;

public class NamePlate : MonoBehaviour {
	
	
	Transform objectToFollow;
	string textDisplayed="";
	void Start () {
	// The lookup uses Network.player, so each peer's plates face that peer's own camera.
	NetworkPlayerConnectionInfo connectionInfo = (NetworkPlayerConnectionInfo) HelperFunctions.FindObjectOfType<NetworkPlayerConnectionInfo>();
		if (connectionInfo != null){
			NetworkPlayerNode playerInfo = connectionInfo.GetNetworkPlayerNode(Network.player);
			if (playerInfo.playerScript != null){
				objectToFollow = playerInfo.playerScript.GetCameraTransform();
				}
			}
		}
	
	public void SetText(string text){
		TextMesh thisMesh = (TextMesh) gameObject.transform.Find("NamePlateTextMesh").GetComponent<TextMesh>();
		textDisplayed=text;
		thisMesh.text = textDisplayed;
		}
		
	public void SetColor(Color col){
		Renderer thisMat = (Renderer) gameObject.transform.Find("NamePlateTextMesh").GetComponent<Renderer>();
		thisMat.material.color = col;
		print("setting color to "+col);
		}
	
	
	void Update () {
		// If no local player script was found in Start, the plate keeps its spawned rotation.
		if (objectToFollow != null) {
			transform.LookAt(objectToFollow);
			}
		}
	}
