/*
 * Converts hits on a generator into score for the attacking team: racer hits multiply a charge
 * count by a level-scaled factor, soldier charge hits earn a level-scaled flat amount, and both
 * round up before going to the scoreboard looked up in Awake.
 */
using System;
using UnityEngine;

public class Generator : MonoBehaviour {

	public Team team;
	public bool receivesDamageFromSoldierFire;
	private NetworkScoreBoard theScoreBoard;
	public float soldierDamageMultiplier = 0.1f;
	public float soldierChargesBaseDamage = 75f;
	public float soldierChargesDamageIncreasePerLevel = 8.5f;
	public float racerDamageBaseMultiplier = 10f;
	public float racerDamageMultiplierIncreasePerLevel = 1.2f;
	// Use this for initialization
	void Awake() {
		theScoreBoard = GameObject.Find ("Generalscripts").GetComponent<NetworkScoreBoard>();
	}

	public void ReceiveDamageFromRacer(Team racerTeam, int numCharges, int racerLevel) { //generator / station with this script will receive racerTeam's # of charges in # of points
		print ("numCharges: " + numCharges);
		// Level 1 uses the base of 10, and level 3 gives 10 + 1.2 × 2 = 12.4.
		float racerMult = racerDamageBaseMultiplier + (racerDamageMultiplierIncreasePerLevel * (racerLevel - 1));
		print ("racerMult: " + racerMult);
		float pointsDecimal = numCharges * racerMult;
		// Rounding up means 3 charges at 12.4 (37.2) earn 38 points.
		int pointsToEarn = (int)Math.Ceiling(pointsDecimal);
		theScoreBoard.EarnTeamPoints(racerTeam, pointsToEarn);
	}

	public void ReceiveDamageFromFPSCharges(Team fpsTeam, int level) {
		print ("FPS charge hit Generator!");
		//send charges damage points to team
		float pointsDecimal = soldierChargesBaseDamage + (soldierChargesDamageIncreasePerLevel * (level - 1));
		int pointsToEarn = (int)Math.Ceiling(pointsDecimal);
		theScoreBoard.EarnTeamPoints (fpsTeam, pointsToEarn);
	}
}
