using UnityEngine;

/// <summary>
/// Sits on a child of the FPS player; touching a teammate's car with free seats turns it into a
/// passenger, and Jump ejects it.
/// </summary>
public class FPS_PickMeUpScript : MonoBehaviour {
	public State myState;
	public float ejectDuration = 2.0f;
	
	GameObject fpsPlayer;
	GameObject racerPlayer;
	Transform racerPassengerSeat;
	
	
	NetworkFPSPlayerScript fpsPlayerScript;
	NetworkRacerPlayerScript racerPlayerScript; 
	
	
	Transform savedFPSPlayerParent;
	bool destroyedController;
	float savedHeight;
	float savedRadius;
	float savedSlopeLimit;
	float savedStepOffset;
	Vector3 savedCenter;
	
	FPS_Walker_CS fpsWalkerScript; 
	
	
	public enum State {
		OffCar,
		OnCar,
		Ejecting
	}
	
	
	
	// Use this for initialization
	public void Start () {
		myState = State.OffCar;
		// A parent is required, and that parent is treated as the FPS player.
		fpsPlayer = gameObject.transform.parent.gameObject;
		fpsPlayerScript = fpsPlayer.GetComponent<NetworkFPSPlayerScript>();
	}
	
	
	public void OnTriggerEnter(Collider collider) {
		//do nothing if I'm not the FPS playerScript
		if (myState == State.OffCar && fpsPlayerScript != null) {
			// The collider's root must be the racer for the script lookup to succeed.
			racerPlayer = collider.gameObject.transform.root.gameObject;
			racerPlayerScript = racerPlayer.GetComponent<NetworkRacerPlayerScript>();
			
			if (racerPlayerScript != null && fpsPlayerScript.GetTeam() == racerPlayerScript.GetTeam() && !racerPlayerScript.isCarFull)
			{
				
							
			//only do it if i'm the local FPS player
			if (fpsPlayerScript.localPlayer) {
					//save, set parent
					savedFPSPlayerParent = fpsPlayer.transform.parent;
					
					racerPassengerSeat = racerPlayer.transform.Find("Racer_PassengerSeat");
					// If the seat is missing, the player still becomes a passenger but stays where
					// it is.
					if (racerPassengerSeat) {
						fpsPlayer.transform.parent = racerPassengerSeat;
						fpsPlayer.transform.localPosition = Vector3.zero;
					}
					
					
										//disable controller
					fpsWalkerScript = fpsPlayer.GetComponent<FPS_Walker_CS>();
					if (fpsWalkerScript) {
						fpsWalkerScript.enabled = false;
					}
					
					
					
					
					//set our local state
					myState = State.OnCar;
					
					racerPlayerScript.AddPassenger(fpsPlayerScript.GetPlayerNode());
					
					
					// Removes the player's collider on the other peers only; it is not restored
					// until halfway through the eject.
					SaveAndDestroyCC();
					
					
					
					
					//Hide our fps player
					fpsPlayerScript.HideOrShowPassenger(false);
				} //end if localplayer
				
				//let them know.
				fpsPlayerScript.isPassenger = true;
				
				
			} // end if teams {
		} //end if
	} //end OnTriggerEnter
	
	public void GetOffCar() {
		
		print("Ejecting FPS from car");
		
		if (fpsPlayerScript != null) {
		
				
		//show our fps player and car
		fpsPlayerScript.HideOrShowPassenger(true);
			
		//only do it if i'm the local fps player
		if (fpsPlayerScript.localPlayer) {
				
				// Searched from the root while still parented, so this finds the car being ridden.
				NetworkRacerPlayerScript rps = fpsPlayer.transform.root.gameObject.GetComponentInChildren<NetworkRacerPlayerScript>();
				if (rps) {
					print("i am local FPS player. my car is full? " + rps.isCarFull);
					rps.ClearIsCarFull();
				}
				
				//set parent back
				fpsPlayer.transform.parent = savedFPSPlayerParent;
				//up and out of car
				
				Transform trans = fpsPlayer.transform;
				// Lifted 5 units to clear the car.
				trans.position = trans.position + new Vector3(0, 5f, 0);
				
						
				
				//enable controller
				fpsWalkerScript = fpsPlayer.GetComponent<FPS_Walker_CS>();
				if (fpsWalkerScript) {
					fpsWalkerScript.enabled = true;
				}

				//set our local state
				myState = State.Ejecting;
				// The collider comes back remotely halfway through, at 1 s, before boarding is
				// allowed again.
				Invoke("ReactivateCCHelper", ejectDuration/2);
				Invoke ("ResetState", ejectDuration);
		} //end if fpslocalplayer		
		} else { print("in GetOffCar: no fps player script found"); }
	}
	
	void ReactivateCCHelper() {
		networkView.RPC("RPC_ReactivateCC", RPCMode.Others);
	}
	
	void FixedUpdate () {
		//check to see if we want the passenger to eject
		if (fpsPlayerScript != null) {
			if (fpsPlayerScript.localPlayer && myState == State.OnCar && Input.GetButton("Jump")) {
				GetOffCar();
			}
		}
	}
	
	void ResetState () {
		print ("Resetting state from Ejecting to OffCar");
		myState = State.OffCar;
	}
	
	[RPC]
	void RPC_DestroyCCOnRemovePlayers() {
		if (fpsPlayerScript != null) {
			fpsPlayerScript.DestroyCollider();
		}
	}
	
	void SaveAndDestroyCC() {
		networkView.RPC("RPC_DestroyCCOnRemovePlayers", RPCMode.Others);
	}
	

	
	void ReactivateCC() {
		NetworkFPSPlayerScript npp = fpsPlayer.GetComponent<NetworkFPSPlayerScript>();
		npp.ReattachCollider();
	}
	
	
		[RPC]
	public void RPC_ReactivateCC() {
		print("RPC: Reactivating CC for fps player");
		ReactivateCC();
	}
	
}
