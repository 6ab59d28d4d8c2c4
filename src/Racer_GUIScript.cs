/*
 * Draws the local racer's heads-up display: level, charge count, health with damage overlays,
 * speed in miles per hour and a wrong-way marker. Start caches the sibling components and a team
 * style suffix only on the owning client, and OnGUI calls the Display methods only under the same
 * ownership check. DisplayHealth and Update share healthTimer: a health drop seen during a GUI
 * pass starts it, Update advances it each frame, and the pass that finds it past
 * healthDamageGUI_duration restores the normal label and zeroes it.
 */
using UnityEngine;

public class Racer_GUIScript : MonoBehaviour {
	public GUISkin racerGUISkin;
	
	public Texture2D chargeCounterTexture;
	public Texture2D healthTexture;
	public Texture2D speedTexture;
	public Texture2D levelTexture;
	public Texture2D wrongwayTexture;
	public int chargeCounterX = 40;
	public int chargeCounterY = 600;
	public float healthDamageGUI_duration = 1.0f;
	public int healthX = 40;
	public int healthY = 700;
	public int speedX = 40;
	public int speedY = 800;
	public int levelX = 40;
	public int levelY = 600;
	public int wrongwayX = 300;
	public int wrongwayY = 600;
	
	public bool isWrongway = false;
	
	/// <summary>
	/// Health seen on the previous GUI pass; comparing against it is how DisplayHealth notices a
	/// hit.
	/// </summary>
	private int prevHP;
	private int hp;
	private float healthTimer;
	
	/// <summary>
	/// Appended to style names to pick team-coloured variants from racerGUISkin; stays "_Red" for
	/// every team other than Blue.
	/// </summary>
	string guiStyleSuffix = "_Red";
	
	public int damageNeededForBigHit = 16;
	public int damageNeededForMediumHit = 8;
	
	private DamageReceiver myDmgReceiver;
	private Racer_ChargeCounter chargeCounter;
	private NetworkRacerPlayerScript playerscript;
	

	void Start () {
		if(networkView.isMine){
			// Get a reference to the DamageReceiver
			myDmgReceiver = gameObject.GetComponent<DamageReceiver>();
			
			prevHP = myDmgReceiver.GetHealth();
			healthTimer = 0.0f;
			
			// Set reference to ChargeCounter script
			chargeCounter = gameObject.GetComponent<Racer_ChargeCounter>();
			
			// Get reference to NetworkRacerPlayerScript
			playerscript = gameObject.GetComponent<NetworkRacerPlayerScript>();
			
			if (playerscript.GetTeam() == Team.Blue)
				guiStyleSuffix = "_Blue";
		}
	}
	
	void OnGUI()
	{
		// Fools unity into believing we are rendering to a 640x480 screen and then
		// stretching the image to fit the screen.
		Vector3 noTrans = new Vector3(0.0f,0.0f,0.0f);
		Matrix4x4 trsPtZero = Matrix4x4.TRS(noTrans, Quaternion.identity, new Vector3(Screen.width/GUIGlobals.nativeHorizontalResolution, Screen.height/GUIGlobals.nativeVerticalResolution, 1.0f));
		GUI.matrix = trsPtZero;

		if(networkView.isMine){
			GUI.skin = racerGUISkin;
			
			// Later GUI calls draw on top, so the full-screen damage overlay from DisplayHealth
			// covers the level and charge labels but lies under speed and wrong-way.
			DisplayLevel();
			DisplayChargeCounter();
			DisplayHealth();
			DisplaySpeed();
			DisplayWrongway();
		}
	}
	
	public void Update()
    {			
        if(networkView.isMine)
		{		
			// The timer only runs once DisplayHealth has set it above zero, so the idle value of
			// zero never drifts into the damage window.
			if(healthTimer > 0.0f)
				healthTimer += Time.deltaTime;
		}	
    }

	float Convert_Meters_Per_Second_To_Miles_Per_Hour(float value){
		// One metre per second is about 2.2369 miles per hour; for example 20 m/s gives 44.74,
		// which DisplaySpeed truncates to 44.
		return (value * 2.2369363f);
	}
	
	void DisplayHealth(){
		
		// prevHP is updated at the end of every pass, so a drop is seen on one GUI pass only; a
		// second hit inside the window sets the timer back to its start and restarts the window.
		hp = myDmgReceiver.GetHealth();
		
		// Trigger the timer when a player takes damage
		if(hp < prevHP)
			healthTimer = 0.005f;
		
		// Display health red-ish label when the player takes damage
		if(healthTimer > 0.0f && healthTimer < healthDamageGUI_duration)
		{
			// The texture only sizes the rectangle; the named style draws what appears, and the
			// same holds for the other textures in this class.
			Rect healthRect = new Rect(healthX, healthY, healthTexture.width, healthTexture.height);
			GUI.Label(healthRect, hp.ToString(), "PilotHealth_Damaged");
			
			// With the default thresholds 16 and 8, a loss of 20 picks the large overlay, 10 the
			// medium one and 5 the small one.
			var hit_severity = myDmgReceiver.sizeOfLastHealthLoss;
			
			// Display surrounding message
			if(hit_severity >= damageNeededForBigHit)
			{
				Rect bigFrameBackingRect = new Rect(0,0,GUIGlobals.nativeHorizontalResolution,GUIGlobals.nativeVerticalResolution);
				GUI.Label(bigFrameBackingRect, "", "LargeDamageOverlayStyle");
			}
			else if(hit_severity >= damageNeededForMediumHit)
			{
				Rect bigFrameBackingRect = new Rect(0,0,GUIGlobals.nativeHorizontalResolution,GUIGlobals.nativeVerticalResolution);
				GUI.Label(bigFrameBackingRect, "", "MediumDamageOverlayStyle");
			}
			else
			{
				Rect bigFrameBackingRect = new Rect(0,0,GUIGlobals.nativeHorizontalResolution,GUIGlobals.nativeVerticalResolution);
				GUI.Label(bigFrameBackingRect, "", "SmallDamageOverlayStyle");
			}
		}	
		
		// Display color coded label showing damage amount
		// Color code the shield level for the same amount of time
		if(healthTimer <= 0.0f || healthTimer >= healthDamageGUI_duration)
		{
			// Show Shield Effect
			if(myDmgReceiver.IsInvincible())
			{
				Rect healthRect = new Rect(healthX, healthY, healthTexture.width, healthTexture.height);
				// The shielded style shows only outside the damage window, which takes priority
				// over invincibility.
				GUI.Label(healthRect, hp.ToString(), "PilotHealth_Shielded" + guiStyleSuffix);
			}
			else
			{
				Rect healthRect = new Rect(healthX, healthY, healthTexture.width, healthTexture.height);
				GUI.Label(healthRect, hp.ToString(), "PilotHealth" + guiStyleSuffix);
			}
			healthTimer = 0.0f;
		}
		
		prevHP = hp;
	}
	
	
	void DisplayChargeCounter(){
		
		int count = chargeCounter.GetNumCharges();
		
		if(count > 0){
			Rect chargeRect = new Rect(chargeCounterX, chargeCounterY, chargeCounterTexture.width, chargeCounterTexture.height);
			GUI.Label(chargeRect, count.ToString(), "PilotChargeOn" + guiStyleSuffix);
		}
		else{
			Rect chargeRect = new Rect(chargeCounterX, chargeCounterY, chargeCounterTexture.width, chargeCounterTexture.height);
			GUI.Label(chargeRect, count.ToString(), "PilotChargeOff" + guiStyleSuffix);
		}
	}
		
	void DisplayLevel()
	{
		int level = playerscript.GetLevel();
		
		Rect healthRect = new Rect(levelX, levelY, levelTexture.width, levelTexture.height);
		GUI.Label(healthRect, level.ToString(), "PilotLevel" + guiStyleSuffix);
	}
	
	void DisplaySpeed(){
		// Get current speed (meters per second)
		float speed_ms = playerscript.GetCurrentSpeed();
		// compare it to the max speed
		float ratio_to_maxSpeed = speed_ms / playerscript.GetMaxSpeed();
		
		// The ratio is compared with speedRatioForPremium; if GetMaxSpeed returns zero, float
		// division gives infinity, selecting the premium style, or NaN for zero speed, selecting
		// the normal one.
		int speed_mph = (int)Convert_Meters_Per_Second_To_Miles_Per_Hour(speed_ms);
		// display speed to the user
		if(ratio_to_maxSpeed >= playerscript.speedRatioForPremium){
			Rect speedRect = new Rect(speedX, speedY, speedTexture.width, speedTexture.height);
			GUI.Label(speedRect, speed_mph.ToString(), "PilotSpeed_Premium" + guiStyleSuffix);	
		}
		else{
			Rect speedRect = new Rect(speedX, speedY, speedTexture.width, speedTexture.height);
			GUI.Label(speedRect, speed_mph.ToString(), "PilotSpeed" + guiStyleSuffix);	
		}
	}
	
	void DisplayWrongway(){

		if(isWrongway){
			Rect ww = new Rect(wrongwayX, wrongwayY, wrongwayTexture.width, wrongwayTexture.height);
			GUI.Label(ww, "", "PilotWrongway");
		}
	}
}
