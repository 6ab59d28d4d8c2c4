/*
 * Aims a passenger turret from the passenger's camera. Each LateUpdate it takes the camera's pitch
 * and its parent's yaw and applies them after a fixed offset rotation. LateUpdate needs
 * SetFPSplayer to have bound the camera first.
 */
using UnityEngine;

public class PassengerTurretControlScript : MonoBehaviour {
	public Transform fpsPlayer;
	public Transform fpsCamera;
	public Vector3 pitchVec;
	private Quaternion offsetRot;
	
	void Start () {
		offsetRot = Quaternion.identity;
		transform.localRotation = offsetRot;
	}
	
	void LateUpdate () {
		offsetRot = Quaternion.Euler(new Vector3(180, 0, 110));
	
		Quaternion pitch  = fpsCamera.localRotation;
		Vector3 cameraEuler = pitch.eulerAngles;
		float cameraEuler_x = cameraEuler.x;
		
		// Shifts wrapped pitch into a signed range: 30 stays 30, while 350 becomes -10.
		if (cameraEuler_x < 60) {
			
		} else {
			cameraEuler_x -= 360;
		}
		
		pitchVec.z = cameraEuler_x;
	
		pitchVec.y = fpsCamera.parent.localRotation.eulerAngles.y;
		
		Quaternion pitchRot = Quaternion.Euler(pitchVec);
		
		transform.localRotation = offsetRot * pitchRot;
		
	}
	
	public void SetFPSplayer(Transform myFPSplayer, Transform myFPScamera) {
		fpsPlayer = myFPSplayer;
		fpsCamera = myFPScamera;
	}
	
	public void ResetTurretRotation() {
		transform.localRotation = Quaternion.identity;	
	}
}
