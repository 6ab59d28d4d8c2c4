/*
 * Draws the local soldier's heads-up display: charge indicator, kill rating, health with damage
 * overlays, current weapon icon and ammo. Awake caches the components and starting health on every
 * instance, Start picks the team style suffix, and OnGUI draws only when the player script marks
 * the local player. DisplayHealth and Update share healthTimer: a health drop starts it, Update
 * advances it, and the first pass past healthDamageGUI_duration restores the normal style and
 * zeroes it.
 */
using UnityEngine;

public class Soldier_GUIScript : MonoBehaviour {

	public GUISkin soldierGUISkin;
	
	private NetworkFPSPlayerScript fpsPlayerScript;
	private DamageReceiver damageReceiver;
	
	public Vector2 maxSoldierIconSize;
	public Vector2 maxSoldierWeaponIconSize;
	public Vector2 soldierChargeIconLocation;
	public Vector2 soldierKillsIconLocation;
	public Vector2 soldierHealthIconLocation;
	public Vector2 soldierAmmoIconLocation;
	public Vector2 soldierWeaponIconLocation;
	
	public Texture2D[] weaponTexturesRed;	
	public Texture2D[] weaponTexturesBlue;	
	
	public float healthDamageGUI_duration;
	private float healthTimer;
	private int prevHP;
	private int hp;
	
	string guiStyleSuffix = "_Red";
	
	public int damageNeededForBigHit = 16;
	public int damageNeededForMediumHit = 8;

	// Use this for initialization
	void Awake () {
		fpsPlayerScript = GetComponent<NetworkFPSPlayerScript>();
		damageReceiver = GetComponent<DamageReceiver>();

		prevHP = damageReceiver.GetHealth();
		healthTimer = 0.0f;
	}
	
	/// <summary>
	/// Runs after Awake, so fpsPlayerScript is already set; any team but Blue keeps the "_Red"
	/// style variants.
	/// </summary>
	void Start(){
		if(fpsPlayerScript.GetTeam() == Team.Blue)
			guiStyleSuffix = "_Blue";
	}
	
	void OnGUI () {
		if(fpsPlayerScript != null && fpsPlayerScript.localPlayer){
			GUI.skin = soldierGUISkin;
			// Fools unity into believing we are rendering to a 640x480 screen and then
			// stretching the image to fit the screen.
			Vector3 noTrans = new Vector3(0.0f,0.0f,0.0f);
			Matrix4x4 trsPtZero = Matrix4x4.TRS(noTrans, Quaternion.identity, new Vector3(Screen.width/GUIGlobals.nativeHorizontalResolution, Screen.height/GUIGlobals.nativeVerticalResolution, 1.0f));
			GUI.matrix = trsPtZero;
			
			DisplayExplosiveChargeCounter ();
			DisplayKills ();
			// DisplayHealth draws its full-screen overlay after the charge and kill labels, so it
			// covers them, while the weapon icon and ammo drawn later stay on top.
			DisplayHealth ();
			DisplayWeaponLabel();
			DisplayAmmo();
		}		
	}

    public void Update()
    {			
	    // Only a started timer advances; zero is the idle state.
	    if(fpsPlayerScript != null && fpsPlayerScript.localPlayer && healthTimer > 0.0f){
			healthTimer += Time.deltaTime;
		}
    }
	
	void DisplayHealth(){
		
		// prevHP is updated at the end of every pass, so a hit is seen on one GUI pass only;
		// another hit inside the window sets the timer back and restarts it.
		hp = damageReceiver.GetHealth();
		
		// Trigger the timer when a player takes damage
		if(hp < prevHP)
			healthTimer = 0.005f;
		
		// Display health red-ish label when the player takes damage
		if( healthTimer > 0.0f && healthTimer < healthDamageGUI_duration)
		{
			// With the defaults 16 and 8, a loss of 20 shows the large overlay, 10 the medium one
			// and anything under 8 the small one.
			var hit_severity = damageReceiver.sizeOfLastHealthLoss;
			
			// Display surrounding message
			if(hit_severity >= damageNeededForBigHit)
			{
				Rect bigFrameBackingRect = new Rect(0, 0, GUIGlobals.nativeHorizontalResolution, GUIGlobals.nativeVerticalResolution);
				GUI.Label(bigFrameBackingRect, "", "LargeDamageOverlayStyle");
			}
			else if(hit_severity >= damageNeededForMediumHit)
			{
				Rect bigFrameBackingRect = new Rect(0, 0, GUIGlobals.nativeHorizontalResolution, GUIGlobals.nativeVerticalResolution);
				GUI.Label(bigFrameBackingRect, "", "MediumDamageOverlayStyle");
			}
			else
			{
				Rect bigFrameBackingRect = new Rect(0, 0, GUIGlobals.nativeHorizontalResolution, GUIGlobals.nativeVerticalResolution);
				GUI.Label(bigFrameBackingRect, "", "SmallDamageOverlayStyle");
			}
							
			// Drawn after the overlay so the damaged health number stays visible on top of it.
			Rect healthRect = new Rect(soldierHealthIconLocation.x, soldierHealthIconLocation.y, maxSoldierIconSize.x, maxSoldierIconSize.y);
			GUI.Label(healthRect, hp.ToString(), "SoldierHealthDamaged" + guiStyleSuffix);
		}	
		
		// Display number showing damage amount
		if(healthTimer <= 0.0f || healthTimer >= healthDamageGUI_duration)
		{
			Rect healthRect = new Rect(soldierHealthIconLocation.x, soldierHealthIconLocation.y, maxSoldierIconSize.x, maxSoldierIconSize.y);
			GUI.Label(healthRect, hp.ToString(), "SoldierHealthNormal" + guiStyleSuffix);
			healthTimer = 0.0f;
		}
		
		prevHP = hp;
	}
	
	
	void DisplayExplosiveChargeCounter(){
		
		bool hasCharges = fpsPlayerScript.HasCharge();
		
		if(hasCharges){
			Rect chargeRect = new Rect(soldierChargeIconLocation.x, soldierChargeIconLocation.y, maxSoldierIconSize.x, maxSoldierIconSize.y);
			GUI.Label(chargeRect, "", "SoldierChargeOn");
		}
		else{
			Rect chargeRect = new Rect(soldierChargeIconLocation.x, soldierChargeIconLocation.y, maxSoldierIconSize.x, maxSoldierIconSize.y);
			GUI.Label(chargeRect, "", "SoldierChargeOff");
		}
	}
		
	void DisplayKills(){
		// get level of current player
		int level = fpsPlayerScript.GetLevel();
		
		// The two conditions cover every level, so exactly one label is drawn; at or above
		// ratingRequiredForPremium the number uses the premium style.
		if(level >= fpsPlayerScript.ratingRequiredForPremium)
		{
			Rect killsRect = new Rect(soldierKillsIconLocation.x, soldierKillsIconLocation.y, maxSoldierIconSize.x, maxSoldierIconSize.y);
			GUI.Label(killsRect, level.ToString(), "SoldierKillRatingPremium" + guiStyleSuffix);	
		}
		else if(level < fpsPlayerScript.ratingRequiredForPremium)
		{
			Rect killsRect = new Rect(soldierKillsIconLocation.x, soldierKillsIconLocation.y, maxSoldierIconSize.x, maxSoldierIconSize.y);
			GUI.Label(killsRect, level.ToString(),"SoldierKillRatingNormal" + guiStyleSuffix);	
		}
	}

	void DisplayAmmo(){
		
		int count = fpsPlayerScript.GetAmmoCount();
		
		// A count of -1 shows the infinite style with no number; any other value, including zero,
		// is printed.
		if(count == -1)
		{
			Rect ammoRect = new Rect(soldierAmmoIconLocation.x, soldierAmmoIconLocation.y, maxSoldierIconSize.x, maxSoldierIconSize.y);
			GUI.Label(ammoRect, "", "SoldierAmmoInfinite" + guiStyleSuffix);				
		}
		else 
		{
			Rect ammoRect = new Rect(soldierAmmoIconLocation.x, soldierAmmoIconLocation.y, maxSoldierIconSize.x, maxSoldierIconSize.y);
			GUI.Label(ammoRect, count.ToString(), "SoldierAmmoNormal" + guiStyleSuffix);			
		}
	}
	
	void DisplayWeaponLabel(){
		
		// The enum value is cast to an index into the team's texture array, so each array needs an
		// entry at every Weapon value's underlying number.
		NetworkFPSPlayerScript.Weapon weapon = fpsPlayerScript.GetCurrentWeaponEnum();
		
		// Team is read on every pass here, whereas the style suffix is fixed in Start; any team
		// but Red gets the blue textures.
		if(fpsPlayerScript.GetTeam() == Team.Red)
		{
			Rect weaponRect = new Rect(soldierWeaponIconLocation.x, soldierWeaponIconLocation.y, maxSoldierWeaponIconSize.x, maxSoldierWeaponIconSize.y);
			GUI.Label(weaponRect, weaponTexturesRed[(int)weapon]);	
		}
		else{
			Rect weaponRect = new Rect(soldierWeaponIconLocation.x, soldierWeaponIconLocation.y, maxSoldierWeaponIconSize.x, maxSoldierWeaponIconSize.y);
			GUI.Label(weaponRect, weaponTexturesBlue[(int)weapon]);
		}
			
	}
}
