// Builds in code what the engine's match scene (level 2) and its prefabs would hold: only what the scripts look up.
using UnityEngine;

/// <summary>
/// Level 2, the match. Red plays from z &lt; 0 towards +z, blue from z &gt; 0 towards -z; each thing
/// stands on a straight line from a spawn point (README lists where).
/// </summary>
public static partial class MatchLevel
{
	/// <summary>
	/// Unity's built-in Ignore Raycast layer index; Box moves the object of every trigger onto it.
	/// </summary>
	public const int IgnoreRaycastLayer = 2;
	/// <summary>
	/// Given to the missile and bullet prefabs.
	/// </summary>
	public const int ProjectileLayer = 17;
	/// <summary>
	/// Item identifiers, each given to one item in GeneralScripts through ItemOf; all ten values
	/// differ.
	/// </summary>
	public const int MissileItemID = 29231;
	public const int TurretItemID = 4101;
	public const int DamageBoostItemID = 4102;
	public const int AssaultRifleItemID = 4103;
	public const int RocketLauncherItemID = 4104;
	public const int SniperItemID = 4105;
	public const int SpeedBoostItemID = 4106;
	public const int LevelUpItemID = 4107;
	public const int BoostItemID = 7651;
	public const int ShieldItemID = 31802;
	/// <summary>
	/// Handed to the scoreboard as its startingScore.
	/// </summary>
	public const int StartingScore = 150;

	/// <summary>
	/// The red and blue soldier spawns mirror each other across z = 0, each 30 from the centre
	/// line; Build puts the tagged FPS spawn points here.
	/// </summary>
	public static readonly Vector3 RedSoldierSpawn = new Vector3(0, 0, -30);
	public static readonly Vector3 BlueSoldierSpawn = new Vector3(0, 0, 30);
	/// <summary>
	/// Far below the ground, whose top is at y 0; the hidden racer-charge holder sits here.
	/// </summary>
	public static readonly Vector3 HiddenPoint = new Vector3(0, -1000, 0);

	/// <summary>
	/// Identity faces +z, towards blue; a 180-degree turn about y faces -z, towards red.
	/// </summary>
	static readonly Quaternion FacingBlue = Quaternion.identity;
	static readonly Quaternion FacingRed = Quaternion.Euler(0, 180, 0);

	public static void Build()
	{
		// Prefabs come first because HackerNode and GeneralScripts take parts of them.
		Prefabs prefabs = BuildPrefabs();
		// The scene's lighting setting: every match starts from this ambient light.
		RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);

		GameObject levelCamera = Obj("LevelCamera", new Vector3(0, 100, 0));
		levelCamera.AddComponent<Camera>();

		GameObject ground = Obj("Ground", Vector3.zero);
		// The box runs from x -20 to 70, y -1 to 0 and z -90 to 90, so the ground's top is at y 0.
		Box(ground, new Vector3(25, -0.5f, 0), new Vector3(90, 1, 180), false);
		GameObject pit = Obj("RespawnCollisionZone", new Vector3(-40, -10, 0));
		// Centred at (-40,-10,0), the pit trigger spans x -60 to -20 and y -15 to -5: past the
		// ground's left edge and below it.
		Box(pit, Vector3.zero, new Vector3(40, 10, 180), true);
		pit.AddComponent<Network_RespawnCollision>();
		Tagged(Obj("HiddenRacerCharges", HiddenPoint), "Hidden_Racer_Charges");

		GameObject fpsSpawnpoints = Obj("FPSSpawnpoints", Vector3.zero);
		// These spawn points are children of FPSSpawnpoints, which GeneralScripts hands to
		// StaticItemList; because that parent sits at the origin, their local positions equal
		// their world positions.
		Tagged(Obj("FPSSpawnpoint_Red", fpsSpawnpoints.transform, RedSoldierSpawn), "FPSSpawnpoint_Red").transform.rotation = FacingBlue;
		Tagged(Obj("FPSSpawnpoint_Blue", fpsSpawnpoints.transform, BlueSoldierSpawn), "FPSSpawnpoint_Blue").transform.rotation = FacingRed;
		// Red's racer spawns at x 20 and 30 lie inside the red gate lane (x 12 to 32); blue's at x
		// 40 and 50 lie inside the blue lane (x 37 to 57).
		Obj("Red_spawnpoint1", new Vector3(20, 0, -30)).transform.rotation = FacingBlue;
		Obj("Red_spawnpoint2", new Vector3(30, 0, -30)).transform.rotation = FacingBlue;
		Obj("Blue_spawnpoint1", new Vector3(40, 0, 30)).transform.rotation = FacingRed;
		Obj("Blue_spawnpoint2", new Vector3(50, 0, 30)).transform.rotation = FacingRed;

		Pile("ExplosivePile_Red", new Vector3(0, 0, -20));
		Pile("ExplosivePile_Blue", new Vector3(0, 0, 20));
		// Each generator's box spans x -30 to 70 at z ±60, farther out than that team's spawns;
		// its light is returned so the scoreboard can be given it.
		Light redLight = GeneratorOf(Team.Red, new Vector3(20, 0, -60));
		Light blueLight = GeneratorOf(Team.Blue, new Vector3(20, 0, 60));

		// Red gates sit at z -25, -5, 15 and 35 along x 22, and blue gates at z 25, 5, -15 and -35
		// along x 47.
		Checkpoints("Red", 22, -25, 20);
		Checkpoints("Blue", 47, 25, -20);
		RacerCharge(new Vector3(20, 0, 5));
		ItemBox(new Vector3(20, 0, 25));
		// The tunnel trigger spans x 12 to 32 and z -18 to -12: across the red lane, between the
		// gates at z -25 and -5.
		GameObject tunnel = Tagged(Obj("RacerTunnel", new Vector3(22, 0, -15)), "RacerTunnel");
		Box(tunnel, new Vector3(0, 2, 0), new Vector3(20, 4, 6), true);
		tunnel.AddComponent<BlobShadowTriggerScript>();

		// The elevator and jump pad stand at x -6 and -12, on the red soldier spawn's z of -30.
		Elevator(new Vector3(-6, 0, -30));
		GameObject jumpPad = Obj("JumpPad", new Vector3(-12, 0, -30));
		Box(jumpPad, new Vector3(0, 0.5f, 0), new Vector3(3, 1, 3), true);
		jumpPad.AddComponent<JumpPadScript>().launchSound = Sound("launchSound");
		Look(jumpPad);
		GameObject crate = Obj("HealthCrate", new Vector3(10, 0, 0));
		crate.AddComponent<NetworkView>();
		crate.AddComponent<Network_HPComponent>().maxHealth = 50;

		// Blue's base node (id 1, unlocked) stands at z 70; an unowned, locked node (id 2) stands
		// at z -76 on red's side, with its rubble 6 units nearer the centre at z -70.
		NetworkHackerNodeScript baseNode = HackerNode("HackerNode_BlueBase", 1, new Vector3(0, 0, 70), Team.Blue, false, prefabs);
		// The turret is placed at (6,0,50) and then parented under the base node's TurretParent,
		// which HackerNode created.
		SentryTurret(baseNode.turretParentGameObject.transform, new Vector3(6, 0, 50));
		NetworkHackerNodeScript lockedNode = HackerNode("HackerNode_Locked", 2, new Vector3(0, 0, -76), Team.None, true, prefabs);
		Rubble(lockedNode, new Vector3(0, 0, -70));

		Transform[] corners = new Transform[4];
		string[] cornerNames = { "MiniMapTopLeft", "MiniMapTopRight", "MiniMapBottomLeft", "MiniMapBottomRight" };
		// The corners span x -40 to 80 and z -90 to 90, 120 by 180; the minimap's 144 by 216
		// pixels is that times 1.2, so the aspect ratio is kept.
		Vector3[] cornerPositions = { new Vector3(-40, 0, 90), new Vector3(80, 0, 90), new Vector3(-40, 0, -90), new Vector3(80, 0, -90) };
		for (int i = 0; i < 4; i++)
		{
			corners[i] = Obj(cornerNames[i], cornerPositions[i]).transform;
		}

		// Built last, so every other scene script is awake before NetworkMainGameStart spawns the players.
		GeneralScripts(prefabs, fpsSpawnpoints, redLight, blueLight, corners);
	}

	/// <summary>
	/// Puts the match-wide scripts on one Generalscripts object with its NetworkView, fills in
	/// their settings and builds the ten items under it. NetworkMainGameStart goes on last and gets
	/// the three player prefabs.
	/// </summary>
	static void GeneralScripts(Prefabs prefabs, GameObject fpsSpawnpoints, Light redLight, Light blueLight, Transform[] corners)
	{
		GameObject general = Obj("Generalscripts", Vector3.zero);
		general.AddComponent<NetworkView>();
		general.AddComponent<GUIText>();

		NetworkScoreBoard score = general.AddComponent<NetworkScoreBoard>();
		score.skin = Levels.Skin("ScoreBoardSkin");
		score.winTexture = Tex("winTexture", 1280, 1024);
		score.loseTexture = Tex("loseTexture", 1280, 1024);
		score.redTeamEnergyBarTexture = Tex("redTeamEnergyBarTexture", 400, 30);
		score.blueTeamEnergyBarTexture = Tex("blueTeamEnergyBarTexture", 400, 30);
		score.startingScore = StartingScore;
		// Both bars are 400 wide: the left starts at x 440 and the right at 840, so they meet end
		// to end.
		score.leftEnergyBarPos = new Vector2(440, 10);
		score.rightEnergyBarPos = new Vector2(840, 10);
		score.energyBarHeight = 30;
		score.energyBarMaxWidth = 400;
		score.barDropRatePerPoint = 0.005f;
		score.redEnergyBarPos = new Vector2(440, 10);
		score.blueEnergyBarPos = new Vector2(440, 10);
		score.redGuiStyle = Style("redGuiStyle", score.redTeamEnergyBarTexture);
		score.blueGuiStyle = Style("blueGuiStyle", score.blueTeamEnergyBarTexture);
		score.selfScoreEarnedTextLocation = new Vector2(540, 300);
		score.selfScoreEarnedTextStyle = Style("selfScoreEarnedTextStyle");
		score.maxRedAmbientLightColorOneToZero = 0.5f;
		score.maxBlueAmbientLightColorOneToZero = 0.5f;
		score.redGeneratorLight = redLight;
		score.blueGeneratorLight = blueLight;
		score.redLightColor = Color.red;
		score.blueLightColor = Color.blue;
		score.lightMaxRange = 40;
		score.lightMaxIntensityIncreaseOverOne = 1;

		NetworkFlyUpText flyUp = general.AddComponent<NetworkFlyUpText>();
		flyUp.flyUpTextStyle = Style("flyUpTextStyle");
		flyUp.flyUpTextSpeed = 0.5f;
		flyUp.messageBarTextDuration = 5;
		flyUp.centerScreenTextDuration = 3;
		flyUp.flyUpTextStartLocation = new Vector2(540, 500);
		flyUp.flyUpTextEndLocation = new Vector2(540, 150);
		flyUp.messageBoardGUIStyle = Style("messageBoardGUIStyle");
		flyUp.messageBoardPosition = new Vector2(20, 970);
		flyUp.centerMessageBoardGUIStyle = Style("centerMessageBoardGUIStyle");
		flyUp.centerMessageBoardPosition = new Vector2(340, 400);
		// These are static fields, so they are set on the class rather than on this instance.
		NetworkFlyUpText.flyupCharacterSize = new Vector2(12, 24);
		NetworkFlyUpText.messageCharacterDimensions = new Vector2(10, 20);
		NetworkFlyUpText.centerMessageCharacterDimensions = new Vector2(16, 32);

		// The items hang under Generalscripts, and StaticItemList is given this parent.
		GameObject items = Obj("Items", general.transform, Vector3.zero);
		ItemOf<RacerItem_Missile>(items.transform, MissileItemID, "Missile", "missile");
		ItemOf<PuzzleItem_Turret>(items.transform, TurretItemID, "Turret", "turret");
		ItemOf<FPSItem_DamageBoost>(items.transform, DamageBoostItemID, "Damage Boost", "damageBoost");
		ItemOf<RacerItem_Boost>(items.transform, BoostItemID, "Boost", "boost");
		ItemOf<RacerItem_Shield>(items.transform, ShieldItemID, "Shield", "shield");
		// The three weapon items share FPSItem_Weapon and differ only by the weapon value set
		// here.
		ItemOf<FPSItem_Weapon>(items.transform, AssaultRifleItemID, "Assault Rifle", "assaultRifle").weapon = NetworkFPSPlayerScript.Weapon.AssaultRifle;
		ItemOf<FPSItem_Weapon>(items.transform, RocketLauncherItemID, "Rocket Launcher", "rocketLauncher").weapon = NetworkFPSPlayerScript.Weapon.RocketLauncher;
		ItemOf<FPSItem_Weapon>(items.transform, SniperItemID, "Sniper", "sniper").weapon = NetworkFPSPlayerScript.Weapon.Sniper;
		ItemOf<FPSItem_SpeedBoost>(items.transform, SpeedBoostItemID, "Speed Boost", "speedBoost");
		ItemOf<PuzzleItem_LevelUp>(items.transform, LevelUpItemID, "Level Up", "levelUp");

		StaticItemList itemList = general.AddComponent<StaticItemList>();
		itemList.itemListParent = items.transform;
		itemList.fpsSpawnPointsListParent = fpsSpawnpoints;

		Network_ItemManager itemManager = general.AddComponent<Network_ItemManager>();
		// The same count as the items built above.
		itemManager.numItems = 10;
		itemManager.itemBackgroundImageRed = Tex("itemBackgroundImageRed", 600, 70);
		itemManager.itemBackgroundImageBlue = Tex("itemBackgroundImageBlue", 600, 70);
		itemManager.itemBackgroundSize = new Vector2(600, 70);
		itemManager.itemBackgroundPosition = new Vector2(340, 940);
		// Ten 50-pixel icons every 58 from x 350 end at 350 + 9×58 + 50 = 922, inside the
		// background's 340 to 940; vertically they span 950 to 1000, inside 940 to 1010.
		itemManager.itemIconLeftMostPos = new Vector2(350, 950);
		itemManager.itemIconSize = new Vector2(50, 50);
		itemManager.itemIconSpacing = new Vector2(58, 0);
		itemManager.fpsItemColor = new Color(1, 0.5f, 0);
		itemManager.racerItemColor = Color.green;
		itemManager.puzzleItemColor = new Color(0.5f, 0, 1);
		itemManager.itemRespawnDelay = 10;
		itemManager.itemUseFailSound = Sound("itemUseFailSound");

		MiniMap2D miniMap = general.AddComponent<MiniMap2D>();
		miniMap.miniMapGUIStyle = Style("miniMapGUIStyle");
		miniMap.miniMapSize = new Vector2(144, 216);
		miniMap.miniMapPosition = new Vector2(1120, 50);
		miniMap.topLeftCornerInWorld = corners[0];
		miniMap.topRightCornerInWorld = corners[1];
		miniMap.bottomLeftCornerInWorld = corners[2];
		miniMap.bottomRightCornerInWorld = corners[3];
		miniMap.miniMapDepth = 0;
		miniMap.drawGizmos = true;
		miniMap.miniMapElementSize = new Vector2(10, 10);
		miniMap.defaultBlueIcon = Tex("defaultBlueIcon", 10, 10);
		miniMap.defaultRedIcon = Tex("defaultRedIcon", 10, 10);
		miniMap.defaultNoIcon = Tex("defaultNoIcon", 10, 10);

		general.AddComponent<ExplosionScript>().deathExplosionPrefab = prefabs.Explosion;

		Network_DEBUGItemFunctions debugItems = general.AddComponent<Network_DEBUGItemFunctions>();
		debugItems.DEBUG_GUIButtonPos = new Vector2(20, 100);
		debugItems.itemIconSpacing = new Vector2(56, 0);
		debugItems.itemIconSize = new Vector2(48, 48);
		debugItems.teamToAddItemTo = Team.None;
		// Shown only when GAME_DEBUG_ITEMS is exactly "1".
		debugItems.showDEBUGUI = GameHost.DebugItems;

		NetworkMainGameStart start = general.AddComponent<NetworkMainGameStart>();
		// The start script holds the transforms of the prefab roots, as returned by registration.
		start.soldier = prefabs.Soldier.transform;
		start.racer = prefabs.Racer.transform;
		start.puzzle = prefabs.Hacker.transform;
		start.loadingGUISkin = Levels.Skin("LoadingSkin", "backgroundStyle");
	}

	/// <summary>
	/// Makes a child named Item_ plus the name, holding a T with the given ID and a weight of 1,
	/// like every other item. Its four 48-pixel icons are named from the icon word: "missile" gives
	/// missileItemIcon, missileItemIconPremium, missileItemIconGray and missileItemIconPremiumGray.
	/// </summary>
	static T ItemOf<T>(Transform parent, int id, string name, string icon) where T : Item
	{
		T item = Obj("Item_" + name, parent, Vector3.zero).AddComponent<T>();
		item.itemID = id;
		item.itemName = name;
		item.weightedProbability = 1;
		item.itemIcon = Tex(icon + "ItemIcon", 48, 48);
		item.itemIconPremium = Tex(icon + "ItemIconPremium", 48, 48);
		item.itemIconGray = Tex(icon + "ItemIconGray", 48, 48);
		item.itemIconPremiumGray = Tex(icon + "ItemIconPremiumGray", 48, 48);
		return item;
	}

	/// <summary>
	/// A 3-wide, 2-tall trigger box standing on the pile's base, with a renderer; being a trigger,
	/// it also moves the pile onto the Ignore Raycast layer.
	/// </summary>
	static void Pile(string name, Vector3 position)
	{
		GameObject pile = Obj(name, position);
		Box(pile, new Vector3(0, 1, 0), new Vector3(3, 2, 3), true);
		pile.AddComponent<FPS_ExplosivePileScript>().onChargeSound = Sound("onChargeSound");
		Look(pile);
	}

	/// <summary>
	/// Builds a team's generator with a 100-wide trigger and returns the red or blue light 6 above
	/// it, with range 20 and intensity 1.
	/// </summary>
	static Light GeneratorOf(Team team, Vector3 position)
	{
		GameObject generatorObject = Obj("Generator_" + team, position);
		Box(generatorObject, new Vector3(0, 3, 0), new Vector3(100, 6, 4), true);
		Generator generator = generatorObject.AddComponent<Generator>();
		generator.team = team;
		generatorObject.AddComponent<GeneratorTriggerScript>().generator = generator;
		Look(generatorObject);
		Light light = Obj("GeneratorLight_" + team, generatorObject.transform, new Vector3(0, 6, 0)).AddComponent<Light>();
		light.range = 20;
		light.intensity = 1;
		light.color = team == Team.Red ? Color.red : Color.blue;
		return light;
	}

	/// <summary>
	/// Types 1, 2, 3 and 1 again every <paramref name="step"/> along z from <paramref name="firstZ"/>,
	/// each a trigger across the team's lane with its "normal" one unit ahead in the driving direction.
	/// </summary>
	static void Checkpoints(string team, float laneX, float firstZ, float step)
	{
		int[] types = { 1, 2, 3, 1 };
		string[] names = { "Checkpoint1_" + team + "_Start", "Checkpoint2_" + team, "Checkpoint3_" + team, "Checkpoint1_" + team };
		for (int i = 0; i < 4; i++)
		{
			GameObject checkpoint = Obj(names[i], new Vector3(laneX, 0, firstZ + step * i));
			// Each gate box is 20 across x, 6 tall and 2 deep, so it lies across the lane.
			Box(checkpoint, new Vector3(0, 3, 0), new Vector3(20, 6, 2), true);
			Racer_Checkpoint script = checkpoint.AddComponent<Racer_Checkpoint>();
			script.CheckpointTeam = team == "Red" ? Team.Red : Team.Blue;
			script.CheckpointType = types[i];
			// Mathf.Sign gives +1 for red's step of 20 and -1 for blue's step of -20, so the
			// normal sits one unit towards the next gate.
			Obj("normal", checkpoint.transform, new Vector3(0, 0, Mathf.Sign(step)));
		}
	}

	static void RacerCharge(Vector3 position)
	{
		GameObject charge = Obj("RacerCharge", position);
		Box(charge, new Vector3(0, 1, 0), new Vector3(3, 2, 3), true);
		Racer_Charge script = charge.AddComponent<Racer_Charge>();
		script.onCollectSound = Sound("onCollectChargeSound");
		script.respawnDelay = 10;
		Look(charge);
	}

	static void ItemBox(Vector3 position)
	{
		GameObject box = Obj("RacerItemBox", position);
		Box(box, new Vector3(0, 1, 0), new Vector3(3, 2, 3), true);
		RacerItemBox script = box.AddComponent<RacerItemBox>();
		script.modeItemIsFor = GameMode.Racer;
		script.fpsItemBoxTex = Tex("fpsItemBoxTex");
		script.racerItemBoxTex = Tex("racerItemBoxTex");
		script.puzzleItemBoxTex = Tex("puzzleItemBoxTex");
		script.onCollectSound = Sound("onCollectItemSound");
		// The visible child sits 1 up, at the centre of the box.
		Look(Obj("racerItemBox", box.transform, new Vector3(0, 1, 0)));
	}

	/// <summary>
	/// A platform flush with the ground, rising 2 (ElevatorTriggerScript.height); its trigger is
	/// 0.3 thick, so at any height (it overshoots the top by 0.08) it stays clear of the soldier's pick-me-up trigger (2.5
	/// to 3.5 up) and of a soldier standing beneath it: only a controller standing on it enters.
	/// </summary>
	static void Elevator(Vector3 position)
	{
		GameObject elevator = Obj("Elevator", position);
		Box(elevator, new Vector3(0, -0.25f, 0), new Vector3(4, 0.5f, 4), false);
		// The NetworkView observes the Network_PosSync, so the elevator's position is what gets
		// synchronised.
		elevator.AddComponent<NetworkView>().observed = elevator.AddComponent<Network_PosSync>();
		Look(elevator);
		GameObject trigger = Obj("ElevatorTrigger", elevator.transform, Vector3.zero);
		Box(trigger, new Vector3(0, 0.15f, 0), new Vector3(4, 0.3f, 4), true);
		trigger.AddComponent<ElevatorTriggerScript>();
	}

	static NetworkHackerNodeScript HackerNode(string name, int id, Vector3 position, Team baseTeam, bool locked, Prefabs prefabs)
	{
		// Tagged HackerNode, one of the missile launcher's targetable tags; its solid 4-unit cube
		// stands on the ground from y 0 to 4.
		GameObject node = Tagged(Obj(name, position), "HackerNode");
		node.AddComponent<NetworkView>();
		Box(node, new Vector3(0, 2, 0), new Vector3(4, 4, 4), false);
		NetworkHackerNodeScript script = node.AddComponent<NetworkHackerNodeScript>();
		script.reservedTeam = Team.None;
		script.baseTeam = baseTeam;
		script.NodeId = id;
		script.HackerFightLength = 60;
		script.HackerFightGoalScore = 30;
		// Both fields take the same flag, so a locked node is also marked unlockable.
		script.IsUnlockable = locked;
		script.isLocked = locked;
		script.ProgressMultiplier = 2;
		script.HackerFightBonusMultiplier = 2;
		script.neutralTeamTex = Tex("neutralTeamTex");
		script.redTeamTex = Tex("redTeamTex");
		script.blueTeamTex = Tex("blueTeamTex");
		script.explosionPrefab = prefabs.NodeExplosion;
		script.RedLightbeamPrefab = prefabs.RedLightbeam;
		script.BlueLightbeamPrefab = prefabs.BlueLightbeam;
		script.ShieldLightbeamPrefab = prefabs.ShieldLightbeam;
		script.ShieldPrefab = prefabs.Shield;
		script.turretParentGameObject = Obj("TurretParent", node.transform, Vector3.zero);
		// The node serves as its own missile target location.
		MissileTarget(node, Team.None, node.transform);
		MiniMapElement element = node.AddComponent<MiniMapElement>();
		element.miniMapDisplayType = MiniMap2D.MiniMapDisplayType.HackerNode;
		Look(Obj("Hackernode", node.transform, new Vector3(0, 2, 0)));
		return script;
	}

	static void SentryTurret(Transform parent, Vector3 position)
	{
		GameObject turret = Tagged(Obj("SentryTurret", position), "HackerTurret");
		turret.transform.parent = parent;
		NetworkView view = turret.AddComponent<NetworkView>();
		Box(turret, new Vector3(0, 1, 0), new Vector3(2, 3, 2), false);
		DamageReceiver hp = turret.AddComponent<DamageReceiver>();
		hp.maxHealth = 100;
		hp.onDamageSound = Sound("turretDamageSound");
		MiniMapElement element = turret.AddComponent<MiniMapElement>();
		element.miniMapDisplayType = MiniMap2D.MiniMapDisplayType.HackerTurret;
		MissileTarget(turret, Team.None, turret.transform);
		// The turret's NetworkView observes its rotation sync.
		view.observed = turret.AddComponent<Network_RotateSync>();
		Look(turret);

		GameObject gunLocation = Obj("TurretGunLocation", turret.transform, new Vector3(0, 1, 0));
		Network_TurretGun gun = gunLocation.AddComponent<Network_TurretGun>();
		gun.damage = 5;
		// Damage falls from 5 to 2.5 at the 60-unit range, and 2.5 / 5 matches the 0.5 given as
		// percentOfDamagePerShotAtMaxRange.
		gun.damageAtMaxRange = 2.5f;
		gun.range = 60;
		gun.timeBetweenShots = 0.5f;
		gun.isInfiniteAmmo = true;
		gun.percentOfDamagePerShotAtMaxRange = 0.5f;
		gun.fireSound = Sound("turretFireSound");

		Network_SentryGunAI ai = turret.AddComponent<Network_SentryGunAI>();
		// The AI gets the same DamageReceiver and root object built above.
		ai.hp = hp;
		ai.turretRoot = turret;
		ai.activateSound = Sound("turretActivateSound");
		ai.deactivateSound = Sound("turretDeactivateSound");
		ai.damageIncreasePerLevel = 1;
		ai.targetRangeIncreasePerLevel = 2;
		ai.attackRangeIncreasePerLevel = 2;
		ai.rotationSpeedIncreasePerLevel = 0.5f;
		ai.maxHealthIncreasePerLevel = 20;
		ai.baseDamage = 5;
		// Locked for both teams: a hacker's turret item (ApplyTurretItem) unlocks it for the node's team.
		ai.isUnlockedForRed = false;
		ai.isUnlockedForBlue = false;

		weaponRangeVisualizer range = turret.AddComponent<weaponRangeVisualizer>();
		range.drawGizmos = true;
		// Copies attackRange as it stands when the turret is built; a later change to attackRange
		// is not reflected here.
		range.range = ai.attackRange;
	}

	/// <summary>
	/// The rubble in front of the locked node: its shell is what shots and missiles hit, passing
	/// the damage to the rubble's DamageReceiver.
	/// </summary>
	static void Rubble(NetworkHackerNodeScript node, Vector3 position)
	{
		GameObject rubble = Obj("NodeRubble", position);
		rubble.AddComponent<NetworkView>();
		DamageReceiver hp = rubble.AddComponent<DamageReceiver>();
		hp.maxHealth = 50;
		UnlockableNodeRubble script = rubble.AddComponent<UnlockableNodeRubble>();
		script.hackerNodeAssociated = node;
		script.timeBeforeLockingAgain = 60;

		GameObject shell = Tagged(Obj("RubbleShell", rubble.transform, Vector3.zero), "MissileTarget");
		// A solid shell 4 wide, 3 tall and 2 deep, standing on the rubble's base.
		Box(shell, new Vector3(0, 1.5f, 0), new Vector3(4, 3, 2), false);
		shell.AddComponent<DamageReceiverChild>().damageReceiverOwner = hp;
		// Of the missile targets built in this class, only this one ignores team.
		MissileTarget(shell, Team.None, shell.transform).ignoreTeamConsideration = true;
		Look(shell);
		script.nodeShell = shell;
	}

	// ---- helpers ----

	static GameObject Obj(string name, Vector3 position)
	{
		// Without a parent, the local position is the world position.
		return Obj(name, null, position);
	}

	static GameObject Obj(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			// The parent is set before the position, so localPosition is relative to the parent.
			go.transform.parent = parent;
		}
		go.transform.localPosition = localPosition;
		return go;
	}

	static GameObject Tagged(GameObject go, string tag)
	{
		// Returns the same object, so creating, tagging and placing can chain in one expression.
		go.tag = tag;
		return go;
	}

	/// <summary>
	/// A world-axis box; triggers go on the Ignore Raycast layer so that shots and sight lines pass them.
	/// </summary>
	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		if (trigger)
		{
			// The whole GameObject changes layer, not only the collider, so its renderer and
			// child-less parts share Ignore Raycast.
			go.layer = IgnoreRaycastLayer;
		}
		return box;
	}

	static Renderer Look(GameObject go)
	{
		// Returns the added Renderer; Hidden uses it to disable drawing.
		return go.AddComponent<Renderer>();
	}

	public static Texture2D Tex(string name, int width = 64, int height = 64)
	{
		Texture2D texture = new Texture2D(width, height);
		texture.name = name;
		return texture;
	}

	public static Texture2D[] Texes(string name, int count, int width = 64, int height = 64)
	{
		Texture2D[] textures = new Texture2D[count];
		for (int i = 0; i < count; i++)
		{
			// Names carry the index: Texes("x", 3) gives x0, x1 and x2.
			textures[i] = Tex(name + i, width, height);
		}
		return textures;
	}

	static AudioClip Sound(string name)
	{
		// An empty clip that carries only its name.
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	public static GUIStyle Style(string name, Texture2D background = null)
	{
		GUIStyle style = new GUIStyle();
		style.name = name;
		// A null background leaves the normal state without a background.
		style.normal.background = background;
		return style;
	}

	static Animation Anim(GameObject go, params string[] states)
	{
		Animation animation = go.AddComponent<Animation>();
		foreach (string state in states)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = state;
			// Each state gets an empty clip under its own name, so the Animation holds one clip
			// for each name given.
			animation.AddClip(clip, state);
		}
		return animation;
	}

	static Racer_Missile_Target MissileTarget(GameObject go, Team team, Transform location)
	{
		Racer_Missile_Target target = go.AddComponent<Racer_Missile_Target>();
		target.targetTeam = team;
		target.targetLocation = location;
		// Every target made here has the same weight, 1.
		target.targetPreferenceMultiplier = 1;
		return target;
	}
}
