using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tracks which team owns a node, runs contests between rival players, and drives turrets, beams
/// and the shield.
/// </summary>
public class NetworkHackerNodeScript : MonoBehaviour {

	public Team reservedTeam;
	public Team baseTeam;
	public GameObject turretParentGameObject;
	public int NodeId;
	public double HackerFightLength; // in seconds
	public int HackerFightGoalScore; //amount that team must get in order to win the hackerFight
	public bool IsUnlockable;
	public int   ProgressMultiplier;
	public int   HackerFightBonusMultiplier;

	private List<Network_SentryGunAI> turrets;
	private bool isHackerFighting;
	private bool isShielded;

	// textures
	public Texture neutralTeamTex;
	public Texture redTeamTex;
	public Texture blueTeamTex;

	private Team currentTeam;

	// vars for hacker fight

	private int blueHackerFightScore;
	private int redHackerFightScore;
	
	// logged in players
	private List<NetworkPuzzlePlayerScript> loggedInHackers = new List<NetworkPuzzlePlayerScript>();

	//the name of the double logging in hacker
	private string challengerName = "";

	// shield vars
	int shieldCount;
	
	// prefabs
	public GameObject explosionPrefab;
	public GameObject RedLightbeamPrefab;
	public GameObject BlueLightbeamPrefab;
	public GameObject ShieldLightbeamPrefab;
	public GameObject ShieldPrefab;

	// gameObjects
	private GameObject redLightbeam;
	private GameObject blueLightbeam;
	private GameObject shieldLightbeam;
	private GameObject shield;

	private ParticleEmitter myExplosionEmitter;
	
	// variable indicates whether node is locked or not when spawned
	public bool isLocked = false;

	void Awake()
	{
		isHackerFighting = false;
		blueHackerFightScore = 0;
		redHackerFightScore = 0;
		
		// Each visual is built only when its prefab is assigned, so every later use of these
		// objects must allow for null.
		if(explosionPrefab)
		{
			GameObject explosion = (GameObject) Instantiate(explosionPrefab, transform.position, transform.rotation);
			explosion.transform.parent = transform;
			myExplosionEmitter = explosion.GetComponent<ParticleEmitter>();
			myExplosionEmitter.emit = false;
		}

		if(RedLightbeamPrefab) 
		{
			redLightbeam = (GameObject) Instantiate(RedLightbeamPrefab, transform.position, transform.rotation);
			// Beams sit 40 units above the node; the shield sits 2 units up and is rotated 90
			// degrees about x.
			redLightbeam.transform.Translate(0,40,0);
			redLightbeam.transform.parent = transform;
		}

		if(BlueLightbeamPrefab)
		{
			blueLightbeam = (GameObject) Instantiate(BlueLightbeamPrefab, transform.position, transform.rotation);
			blueLightbeam.transform.Translate(0,40,0);
			blueLightbeam.transform.parent = transform;
		}

		if(ShieldLightbeamPrefab)
		{
			shieldLightbeam = (GameObject) Instantiate(ShieldLightbeamPrefab, transform.position, transform.rotation);
			shieldLightbeam.transform.Translate(0,40,0);
			shieldLightbeam.transform.parent = transform;
		}

		if(ShieldPrefab)
		{
			shield = (GameObject) Instantiate(ShieldPrefab, transform.position, transform.rotation);
			shield.transform.Translate(0,2,0);
			shield.transform.Rotate(90,0,0);
			shield.transform.parent = transform;
		}
	}

	// node has more logged in hackers than are present in team - give bonus progression points
	public int GetHackerFightBonus(Team playerTeam)
	{
		int bonus = 0;
		Team winner = Team.None;
		int redCount = 0;
		int blueCount = 0;
		
		// switch on team to determine who is winning the hackerFight
		foreach(var hacker in loggedInHackers)
		{
			// increment count of the correct team 
			if(hacker.GetTeam() == Team.Blue)
			{
				blueCount++;
			}
			else
			{
				redCount++;
			}
		}
		
		// calculate point bonus
		if(redCount > blueCount)
		{
			winner = Team.Blue;
			bonus = (redCount - blueCount) * HackerFightBonusMultiplier;
		}
		else if(blueCount > redCount)
		{
			winner = Team.Red;
			bonus = (blueCount - redCount) * HackerFightBonusMultiplier;
		}
		else
		{
			winner = Team.None;
			bonus = 0;
		}
		
		if(playerTeam == winner)
		{
			return bonus;		
		}
		else
		{
			return 0;
		}
	}

	// called when the server receives an rpc from a hacker that fights the node (rightfully responsible for network status)
	public void UpdateHackerFightScore(int score, Team team)
	{
		if(team == Team.Red)
		{
			redHackerFightScore += score;
			
			// if goal score reached
			if(redHackerFightScore >= HackerFightGoalScore)
			{
				// red wins
				isHackerFighting = false;
				SetCurrentTeam(Team.Red, true, true);
				// Win and lose callbacks may log players out, so the loop runs over a copy of the
				// list.
				List<NetworkPuzzlePlayerScript> loggedInPlayerScripts = new List<NetworkPuzzlePlayerScript>(loggedInHackers);
				//propagate players
				foreach(NetworkPuzzlePlayerScript loggedInPlayer in loggedInPlayerScripts)
				{
					if(loggedInPlayer.GetTeam() == Team.Red)
					{
						loggedInPlayer.OnReceivedHFightWin();
						// activate redLightbeam
						if(redLightbeam != null)
						{
							redLightbeam.renderer.enabled = true; 
						}
						// deactivate blueLightbeam
						if(blueLightbeam != null)
						{
							blueLightbeam.renderer.enabled = false;
						}
						if(shieldLightbeam != null)
						{
							shieldLightbeam.renderer.enabled = false;
						}
						if(shield != null)
						{
							shield.renderer.enabled = false;
						}
					}
					else
					{
						loggedInPlayer.OnReceivedHFightLose();
					}
				}
				
				// reset scores
				redHackerFightScore = 0;
				blueHackerFightScore = 0;
			}
		}
		else
		{
			blueHackerFightScore += score;
			
			if(blueHackerFightScore >= HackerFightGoalScore)
			{
				//blue wins
				isHackerFighting = false;
				SetCurrentTeam(Team.Blue, true, true);
				List<NetworkPuzzlePlayerScript> loggedInPlayerScripts = new List<NetworkPuzzlePlayerScript>(loggedInHackers);
				//propagate players
				foreach(NetworkPuzzlePlayerScript loggedInPlayer in loggedInPlayerScripts)
				{
					if(loggedInPlayer.GetTeam() == Team.Blue)
					{
						loggedInPlayer.OnReceivedHFightWin();
						// deactivate redLightbeam
						if(redLightbeam != null)
						{
							redLightbeam.renderer.enabled = false; 
						}
						// activate blueLightbeam
						if(blueLightbeam != null)
						{
							blueLightbeam.renderer.enabled = true;
						}
						if(shieldLightbeam != null)
						{
							shieldLightbeam.renderer.enabled = false;
						}
						if(shield != null)
						{
							shield.renderer.enabled = false;
						}
					}
					else
					{
						loggedInPlayer.OnReceivedHFightLose();
					}
				}
				
				// reset scores
				redHackerFightScore = 0;
				blueHackerFightScore = 0;
			}
		}
	}

	/// <summary>
	/// Only turrets that are children of turretParentGameObject are gathered. The list is built on
	/// first use and never rebuilt.
	/// </summary>
	private void BuildTurretList()
	{
		turrets = new List<Network_SentryGunAI>();
		Network_SentryGunAI[] aiList = turretParentGameObject.GetComponentsInChildren<Network_SentryGunAI>();
		
		foreach(Network_SentryGunAI ai in aiList)
		{
			if(ai != null)
			{
				turrets.Add(ai);
			}
		}
	}
	
	private void SetAllTurretsToTeam(Team team)
	{
		if(turrets == null)
		{
			BuildTurretList();
		}
		
		foreach(Network_SentryGunAI turret in turrets)
		{
			turret.SetTeam(team);
		}
	}
	
	// find next deactivated (gameobject disabled) turret in assigned turret gameobject
	// sets first disabled turret to the team of the node
	public bool UnlockAndActivateNextTurret()
	{	
		if(turrets == null)
		{
			BuildTurretList();
		}
		
		print("UnlockAndActivateNextTurret next turret in num turrets = " + turrets.Count + " for team " + currentTeam.ToString());
		foreach(Network_SentryGunAI turret in turrets)
		{
			// look for deactivated turret
			if(!turret.IsUnlockedForTeam(currentTeam))	
			{
				turret.UnlockAndActivateForTeam(currentTeam);
				return true;
			}
		}
		
		return false;
	}
	
	// returns true if function has found a sleeping turret that should be activated when the hacker level increases
	public bool HasMoreTurretsToUnlock()
	{
		if(turrets == null)
		{
			BuildTurretList();
		}
		
		print("ActivateUnlockedTurrets in num turrets = " + turrets.Count + " for team " + currentTeam.ToString());
		foreach(Network_SentryGunAI turret in turrets)
		{
			// look for deactivated turret
			if(!turret.IsActive())	
			{
				return true;
			}
		}
		
		return false;
	}
	
	// function that activates comparatively weak/low level turrets when a hacker has beaten all weaker hackers
	// used for when a player joins the game later, or hacks the node and all lower level hackers who were weaker of the nodes team are beaten
	public bool ActivateUnlockedTurrets()
	{
		if(turrets == null)
		{
			BuildTurretList();
		}
		
		print("ActivateUnlockedTurrets in num turrets = " + turrets.Count + " for team " + currentTeam.ToString());
		foreach(Network_SentryGunAI turret in turrets)
		{
			// look for deactivated turret
			if(!turret.IsActive())	
			{
				turret.SetActiveIfUnlocked(currentTeam);
			}
		}

		return false;
	}
	
	
	/// <summary>
	/// Always returns false.
	/// </summary>
	public bool DeactivateAllTurrets()
	{
		if(turrets == null)
		{
			BuildTurretList();
		}
		
		print("disabling all turrets in num turrets = " + turrets.Count + " for team " + currentTeam.ToString());
		foreach(Network_SentryGunAI turret in turrets)
		{
			// look for activated turret
			if(turret.IsActive())	
			{
				turret.Deactivate();
			}
		}
		
		return false;
	}
	
	public void UpgradeAllTurrets(float healthMultiplier, float damageMultiplier)
	{
		if(turrets == null)
		{
			BuildTurretList();
		}
		
		print("UpgradeAllTurrets in num turrets = " + turrets.Count + " for team " + currentTeam.ToString());
		foreach(Network_SentryGunAI turret in turrets)
		{
			turret.Upgrade(healthMultiplier, damageMultiplier);
		}
	}
	
	public void RecalculateAllTurretStats(int level, NetworkPlayerNode node)
	{
		if(turrets == null)
		{
			BuildTurretList();
		}
		
		print("RecalculateAllTurretStats in num turrets = " + turrets.Count + " for team " + currentTeam.ToString() + " into level " + level);
		foreach(Network_SentryGunAI turret in turrets)
		{
			turret.RecalculateTurretStats(level, node);
		}
	}
	
	/// <summary>
	/// On a neutral node the player takes it at once. A teammate of the owner joins without a
	/// contest. A rival starts a contest, or joins one already running.
	/// </summary>
	public void OnReceivedLogin(NetworkPuzzlePlayerScript _playerScript)
	{
	    if(currentTeam == Team.None)
        {
			if(_playerScript.GetTeam() == Team.Red)
			{
				if(redLightbeam != null)
				{
					redLightbeam.renderer.enabled = true;
				}
			} 
			else
			{
				if(blueLightbeam != null)
				{
					blueLightbeam.renderer.enabled = true;
				}
			}
			//add player to player list
            loggedInHackers.Add(_playerScript);
			// Turrets are set to the team only when the login comes from the local player.
			SetCurrentTeam(_playerScript.GetTeam(), _playerScript.localPlayer, false);
            OnLoggedInHackerLevelChanged();
        }
        else if(currentTeam == _playerScript.GetTeam())
        {
            loggedInHackers.Add(_playerScript);
            OnLoggedInHackerLevelChanged();
        }
        else
        {
			if(!isHackerFighting)
			{
				// disable any beam before changing the beambool
				if(redLightbeam != null)
				{
					redLightbeam.renderer.enabled = false;
				}
				if(blueLightbeam != null)
				{
					blueLightbeam.renderer.enabled = false;
				}
				if(shieldLightbeam != null)
				{
					shieldLightbeam.renderer.enabled = true;
				}
				if(shield != null)
				{
					shield.renderer.enabled = true;
				}
				
				//send challenger name to all clients
				networkView.RPC ("SetChallengerName" , RPCMode.All, _playerScript.thisName);
				
				// set all scores to zero
				blueHackerFightScore = 0;
				redHackerFightScore = 0;
				
				//send notices to players of current owning team
				foreach(NetworkPuzzlePlayerScript playerScript in loggedInHackers)
				{
					playerScript.OnReceivedHFight(_playerScript.thisName);
				}
				//add new player - must be from differing team or else execution would not have run to this point
				loggedInHackers.Add(_playerScript);
				isHackerFighting = true;
			}
			else
			{
				loggedInHackers.Add(_playerScript);
			}
			
			// determine highest level for baseTeam and non baseTeam
			int nonBaseTeamHighestLevel = 1; // 1 by default
			int baseTeamHighestLevel = 1;
			
			// find highest level of players of each side
			foreach(NetworkPuzzlePlayerScript nps in loggedInHackers)
			{
				// if player is of non-base team and has a higher level than any other player of non-base team
				if(nps.GetTeam() == Team.Red)
				{
					// only change if > current highest
					if(nps.GetLevel() > nonBaseTeamHighestLevel)
					{
						nonBaseTeamHighestLevel = nps.GetLevel();
					}
				}
				// if player is of basteTeam and has a higher level than any other player of base team
				else
				{
					// only change if > current highest
					if(nps.GetLevel() > baseTeamHighestLevel)
					{
						baseTeamHighestLevel = nps.GetLevel();
					}
				}
			}
			
			// send clients hackerBattleScores
			networkView.RPC("InitHackerBattleScoreBlue", RPCMode.All, baseTeamHighestLevel - 1);
			networkView.RPC("InitHackerBattleScoreRed", RPCMode.All, nonBaseTeamHighestLevel - 1);
        }
	}
	//step two of double login process
	[RPC]
	private void SetChallengerName (string name)
	{
		challengerName = name;
	}
	
	[RPC]
	private void InitHackerBattleScoreBlue (int _bscore)
	{
		blueHackerFightScore = _bscore;
	}
	
	[RPC]
	private void InitHackerBattleScoreRed (int _rscore)
	{
		redHackerFightScore = _rscore;
	}
	
	//step three of double login process
	public string GetChallengerName()
	{
		return challengerName;
	}
	
	/// <summary>
	/// Removal happens first, so the checks below see only the players who remain.
	/// </summary>
	public void OnReceivedLogout(NetworkPuzzlePlayerScript _playerScript)
	{
		
		Team playerTeam = _playerScript.GetTeam();
		loggedInHackers.Remove(_playerScript);
		
		// determine if hackerbattle has been won by last hacker logging out
		// if does, new team wins node, and remaining player gets points and ends up as winner
		if(isHackerFighting)
		{
			// If no player of the leaving player's team remains, the contest ends and each rival
			// who is left is made the owner.
			bool winner = true;
			
			// determine if remaining player(s) are of the correct team
			foreach(NetworkPuzzlePlayerScript remainingPlayer in loggedInHackers)
			{
				if(remainingPlayer.GetTeam() == playerTeam)
				{
					winner = false;
				}
			}
			// no remaining players on other team - set portal team to other team and inform remaining player they are new node holders
			if(winner == true) 
			{
				isHackerFighting = false;
				foreach(NetworkPuzzlePlayerScript remainingPlayer in loggedInHackers)
				{
					if(remainingPlayer.GetTeam() != playerTeam)
					{
						remainingPlayer.OnReceivedHFightWin();
						SetCurrentTeam(remainingPlayer.GetTeam(), true, false);
					}
					else
					{
						print("ERROR: Logic error");
					}
				}
				// the contest's shield gives way to the new owner's beam, unless a stop-time shield is up
				if(!isShielded)
				{
					RPCDeactivateShield();
				}
			}
		}
		
		// if there are no hackers in the node, make it neutral again
		if(loggedInHackers.Count <= 0)
		{
			SetCurrentTeam(Team.None, false, false);
			
			SetAllTurretsToTeam(Team.None);
			
			DeactivateAllTurrets();
			
			// deactivate beams
			if(redLightbeam != null)
			{
				redLightbeam.renderer.enabled = false;
			}
			if(blueLightbeam != null)
			{
				blueLightbeam.renderer.enabled = false;
			}
			if(shieldLightbeam != null)
			{
				shieldLightbeam.renderer.enabled = false;
			}
			if(shield != null)
			{
				shield.renderer.enabled = false;
			}
		}
	}
	
	private void SetNodeTextureMaterial(Team myTeam)
	{
		// Assumes a child object named "Hackernode"; Transform.Find returns null when it is
		// absent.
		GameObject hackernodeGameObject = transform.Find("Hackernode").gameObject;
	
		Renderer[] renderers = hackernodeGameObject.GetComponentsInChildren<Renderer>();
		
		foreach (Renderer r in renderers) 
		{
			switch(myTeam)
			{
			case Team.Red:
				r.material.mainTexture = redTeamTex;
				break;
			case Team.Blue:
				r.material.mainTexture = blueTeamTex;
				break;
			case Team.None:
				r.material.mainTexture = neutralTeamTex;
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// A hacker-battle win first deactivates all turrets and then recalculates stats for the new
	/// owner's highest level. setTurrets then reassigns the turrets and activates those unlocked
	/// for the team.
	/// </summary>
	private void SetCurrentTeam(Team team, bool setTurrets, bool isFromHackerBattle)
	{
		currentTeam = team;
		
		// Requires a Racer_Missile_Target component on this object; the minimap element is
		// optional.
		Racer_Missile_Target targetInfo = gameObject.GetComponent<Racer_Missile_Target>();
		targetInfo.targetTeam = currentTeam;
		
		//set minimap symbol colors for node
		MiniMapElement mgo = gameObject.GetComponent<MiniMapElement>();
		if(mgo != null)
		{
			mgo.team = currentTeam;
		}
		
		SetNodeTextureMaterial(team);

		if(isFromHackerBattle)
		{
			DeactivateAllTurrets();
            OnLoggedInHackerLevelChanged();
		}

		if(setTurrets)
		{
		    SetAllTurretsToTeam(team);
            ActivateUnlockedTurrets();
		}
	}
	
	/// <summary>
	/// Turret stats follow the highest-level logged-in player of the owning team. If no such player
	/// exists, stats stay as they are and an error is logged.
	/// </summary>
	public void OnLoggedInHackerLevelChanged()
	{
		int highestLevelInNode = 0;
		NetworkPuzzlePlayerScript overallHighestHacker = null;
		
		foreach(NetworkPuzzlePlayerScript loggedInPlayer in loggedInHackers)
		{
			if(loggedInPlayer.GetTeam() == currentTeam)
			{
				print("found a loggedinPlayer with level " + loggedInPlayer.GetLevel());
				if(loggedInPlayer.GetLevel() > highestLevelInNode)
				{
					highestLevelInNode = loggedInPlayer.GetLevel();
					overallHighestHacker = loggedInPlayer;
				}
			}
		}
		
		if(highestLevelInNode > 0)
		{
			RecalculateAllTurretStats(highestLevelInNode, overallHighestHacker.GetPlayerNode());
		}
		else
		{
			Debug.LogError("Calling OnLoggedInHackerLevelChanged but highest level = " + highestLevelInNode + "none of the hackers in this node are eligible to affect level of turrets");
		}
	}

	public int GetRedHackerFightScore()
	{
		return redHackerFightScore;
	}
	
	public int GetBlueHackerFightScore()
	{
		return blueHackerFightScore;
	}
	
	public Team GetBaseTeam()
	{
		return baseTeam;
	}
	
	public Team GetCurrentTeam()
	{
		return currentTeam;
	}
	
	public Team GetReservedTeam()
	{
		return reservedTeam;
	}
	
	public bool GetIsHackerFighting()
	{
		return isHackerFighting;
	}
	
	// takes on damage from player - called by hackernode receiver component
	public void ReceiveDamage(DamageReceiverComponent.DamageInfo info)
	{
		// Damage counts only when the node is unshielded, owned and occupied, and the shooter
		// belongs to another team.
		if(!isShielded)
		{
			if(loggedInHackers.Count > 0 && currentTeam != Team.None && currentTeam != info.damageDealer.GetTeam())
			{
				// send damage to all players in the node
				// each player will only take damage if they are of a different team from the hacker who shot the node
				print("hacker node got damaged " + info.damage);
				
				// The emitter runs for one second per burst. Hits arriving during that second do
				// not schedule another stop.
				if(myExplosionEmitter != null && myExplosionEmitter.emit==false)
				{
					myExplosionEmitter.emit=true;
					Invoke("DestroyExplosion", 1);
				}
				
				string playerName;
				
				if(info.damageDealer != null)
				{
					playerName = info.damageDealer.playerName;
					
					print("hacker node received damage from " + playerName);
				}
				
				foreach(NetworkPuzzlePlayerScript remainingPlayer in loggedInHackers)
				{
					if(remainingPlayer.OnBeingShot((int)info.damage, info.damageDealer.networkPlayer) == true)
					{
						print("Y");
					}
					else
					{
						print("N");
					}
				}
			}
		}
	}
	
	// destroys "explosion" - a particle effect
	public void DestroyExplosion()
	{
		myExplosionEmitter.emit = false;
	}

	
	/// <summary>
	/// This acts only on a locked node, so repeat calls do nothing. Other clients are told through
	/// RPC_SetUnlockedForTeam.
	/// </summary>
	public void UnlockForTeam(Team team)
	{
		if(isLocked == true)
		{
			isLocked = false;
			reservedTeam = team;
			networkView.RPC("RPC_SetUnlockedForTeam", RPCMode.Others, (int)team);
		}
	}

	[RPC]
	private void RPC_SetUnlockedForTeam(int teamEnum)
	{
		isLocked = false;
		
		// The int sent over the network is turned back into the Team enum.
		reservedTeam = (Team) System.Enum.ToObject(typeof(Team), teamEnum);
	}
	
	[RPC]
	private void RPCSetRelock()
	{
		isLocked = true;
	}
	
	// relock the node on every peer and log out all hackers
	public void RelockNode()
	{
		networkView.RPC("RPCSetRelock", RPCMode.All);
		foreach(NetworkPuzzlePlayerScript loggedInHacker in new List<NetworkPuzzlePlayerScript>(loggedInHackers))
		{
			loggedInHacker.ResetProgress();
			loggedInHacker.LeaveBejeweled();
			loggedInHacker.LockCurrentNode();
			loggedInHacker.SetState(HackerStateEnum.LoggedOut);
			loggedInHacker.Logout();
			
		}
	}

	// shield functions
	public void ActivateShield()
	{
		networkView.RPC("RPCActivateShield", RPCMode.All);
	}

	public void DeactivateShield()
	{
		networkView.RPC("RPCDeactivateShield", RPCMode.All);
	}
	
	// shield functions
	[RPC]
	private void RPCActivateShield()
	{
		isShielded = true;
		if(redLightbeam != null) redLightbeam.renderer.enabled = false;
		if(blueLightbeam != null) blueLightbeam.renderer.enabled = false;
		if(shieldLightbeam != null) shieldLightbeam.renderer.enabled = true;
		if(shield != null) shield.renderer.enabled = true;
	}

	[RPC]
	private void RPCDeactivateShield()
	{
		isShielded = false;
		
		// During a contest the shield visuals stay on, because a contest also shows them.
		if(!isHackerFighting)
		{
			// set shield
			if(shieldLightbeam != null) shieldLightbeam.renderer.enabled = false;
			if(shield != null) shield.renderer.enabled = false;
		}
		
		// set proper beam back 
		if(GetCurrentTeam() == Team.Blue)
		{
			if(redLightbeam != null) redLightbeam.renderer.enabled = false;
			if(blueLightbeam != null) blueLightbeam.renderer.enabled = true;
		}
		else if(GetCurrentTeam() == Team.Red)
		{
			if(redLightbeam != null) redLightbeam.renderer.enabled = true;
			if(blueLightbeam != null) blueLightbeam.renderer.enabled = false;
		}
		else
		{
			if(redLightbeam != null) redLightbeam.renderer.enabled = false;
			if(blueLightbeam != null) blueLightbeam.renderer.enabled = false;
		}
	}
	
	// called externally when a new shield switch is determined
	public void IncreaseShieldCount()
	{		
		networkView.RPC("RPCIncreaseShieldCount", RPCMode.All);
	}
	
	// called from server to once on all clients
	[RPC]
	private void RPCIncreaseShieldCount()
	{
		shieldCount++;
	}
	
	// called when a shield switch has been destroyed
	public void DecreaseShieldCount()
	{
		// deactivate when last node hit
		if(shieldCount > 1)
		{
			shieldCount--;
		}
		else
		{
			shieldCount = 0;
		}
		
		networkView.RPC("RPCDecreaseShieldCount", RPCMode.Others);
	}
	
	// called from server on all clients
	[RPC]
	private void RPCDecreaseShieldCount()
	{
		// deactivate when last node hit
		if(shieldCount > 1)
		{
			shieldCount--;
		}
		else
		{
			shieldCount = 0;
		}
	}
	
	public int GetShieldCount()
	{
		return shieldCount;
	}
}
