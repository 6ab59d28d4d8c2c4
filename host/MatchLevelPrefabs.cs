/*
 * Builds the match's prefab objects at the origin and registers each root through the current
 * Peer, keeping the returned objects in a Prefabs holder for Build and GeneralScripts. Shared
 * helpers make the recurring parts: weapons, name plates, minimap icons, team-colour textures and
 * team-paired GUI style lists. Later prefabs take earlier ones, so the order in BuildPrefabs
 * matters. Because Register reads Peer.Current, all of it must run while the building peer is
 * current.
 */
using UnityEngine;

/// <summary>
/// The match's prefabs: built at the origin, then taken out of the scene with Peer.RegisterPrefab
/// so that they are only copied (Instantiate, Network.Instantiate by name).
/// </summary>
public static partial class MatchLevel
{
	/// <summary>
	/// Holds the registered roots that Build and GeneralScripts hand to scene scripts; Bullet is
	/// registered but not kept here.
	/// </summary>
	public class Prefabs
	{
		public GameObject Explosion, NodeExplosion, RedLightbeam, BlueLightbeam, ShieldLightbeam, Shield;
		public GameObject Missile, MissileLauncher, Soldier, Racer, Hacker;
	}

	static Prefabs BuildPrefabs()
	{
		// The explosion is built before the missile that carries it, the missile before the
		// launcher that takes its Rigidbody, and the launcher before the racer that holds it.
		Prefabs p = new Prefabs();
		p.Explosion = Explosion("Explosion");
		// NodeExplosion is a bare particle emitter, without the sound script that Explosion has.
		p.NodeExplosion = Register(Emitter(Obj("NodeExplosion", Vector3.zero)).gameObject);
		p.RedLightbeam = Hidden("RedLightbeam");
		p.BlueLightbeam = Hidden("BlueLightbeam");
		p.ShieldLightbeam = Hidden("ShieldLightbeam");
		p.Shield = Hidden("NodeShield");
		p.Missile = Missile(p.Explosion);
		p.MissileLauncher = MissileLauncher(p.Missile);
		p.Soldier = Soldier();
		p.Racer = Racer(p.MissileLauncher);
		p.Hacker = Hacker();
		Bullet();
		return p;
	}

	/// <summary>
	/// A plain projectile (no script fires one): whoever Network.Instantiates "Bullet" gives it its
	/// node and velocity; it hurts the first solid it runs into.
	/// </summary>
	static void Bullet()
	{
		GameObject bullet = Obj("Bullet", Vector3.zero);
		// It has gravity off and a solid 0.2 box, so it keeps the velocity it is given until it
		// meets a collider.
		bullet.layer = ProjectileLayer;
		NetworkView view = bullet.AddComponent<NetworkView>();
		bullet.AddComponent<Rigidbody>().useGravity = false;
		Box(bullet, Vector3.zero, new Vector3(0.2f, 0.2f, 0.2f), false);
		view.observed = bullet.AddComponent<Network_PosSync>();
		// Its NetworkView observes the position sync, and its damage dealer deals 25 on a hit.
		bullet.AddComponent<Network_DamageDealer>().damageWhenHit = 25;
		Look(bullet);
		Register(bullet);
	}

	static GameObject Register(GameObject root)
	{
		// Callers keep and return what RegisterPrefab returns, not the object they built.
		return Peer.Current.RegisterPrefab(root);
	}

	static ParticleEmitter Emitter(GameObject go)
	{
		return go.AddComponent<ParticleEmitter>();
	}

	static GameObject Hidden(string name)
	{
		GameObject go = Obj(name, Vector3.zero);
		// The renderer is disabled, so every copy starts invisible.
		Look(go).enabled = false;
		return Register(go);
	}

	static GameObject Explosion(string name)
	{
		GameObject explosion = Obj(name, Vector3.zero);
		// An emitter plus a DeathExplosionScript; this one prefab is both the missile's explosion
		// and ExplosionScript's death explosion.
		Emitter(explosion);
		explosion.AddComponent<DeathExplosionScript>().explosionSound = Sound("explosionSound");
		return Register(explosion);
	}

	static GameObject Missile(GameObject explosion)
	{
		GameObject missile = Obj("RacerMissile", Vector3.zero);
		// On the projectile layer, with gravity off and a solid 0.5 box.
		missile.layer = ProjectileLayer;
		NetworkView view = missile.AddComponent<NetworkView>();
		Rigidbody body = missile.AddComponent<Rigidbody>();
		body.useGravity = false;
		Box(missile, Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f), false);
		view.observed = missile.AddComponent<Network_PosSync>();
		Network_AreaEffectDamageDealer dealer = missile.AddComponent<Network_AreaEffectDamageDealer>();
		dealer.explosion = explosion;
		dealer.damageWhenHit = 40;
		dealer.explosionRadius = 5;
		dealer.rocketLifetime = 3;
		// The smoke child sits 0.5 behind the centre, 0.25 behind the box's back face.
		GameObject smoke = Obj("SmokeTrail", missile.transform, new Vector3(0, 0, -0.5f));
		Emitter(smoke);
		dealer.smokeTrail = smoke.transform;
		Look(missile);
		return Register(missile);
	}

	static GameObject MissileLauncher(GameObject missile)
	{
		GameObject launcher = Obj("RacerMissileLauncher", Vector3.zero);
		Racer_MissileLauncher script = launcher.AddComponent<Racer_MissileLauncher>();
		// The launcher keeps the missile's Rigidbody, so the Missile prefab must already be built.
		script.projectile = missile.GetComponent<Rigidbody>();
		script.initialSpeed = 30;
		// Hackers, tagged PuzzlePlayer, are not among these tags; soldiers, racers, nodes, sentry
		// turrets and rubble shells are.
		script.targetableTagNames = new string[] { "GameModePlayer", "Terrain", "HackerTurret", "HackerNode", "MissileTarget" };
		script.targetSearchRangeLimit = 75;
		script.waitTimeBeforePopulatingTargetList = 5;
		script.damage = 40;
		script.damageAtMaxRange = 40;
		script.range = 75;
		script.timeBetweenShots = 0.5f;
		script.isInfiniteAmmo = true;
		script.fireSound = Sound("missileFireSound");
		Obj("launchPosition", launcher.transform, new Vector3(0, 0, 3));
		return Register(launcher);
	}

	static GameObject Weapon(string name, float damage, float damageAtMaxRange, float range, float timeBetweenShots, int ammo)
	{
		GameObject weapon = Obj("Weapon_" + name, Vector3.zero);
		Network_Weapon script = weapon.AddComponent<Network_Weapon>();
		script.damage = damage;
		script.damageAtMaxRange = damageAtMaxRange;
		script.range = range;
		script.timeBetweenShots = timeBetweenShots;
		// A negative ammo count marks the weapon infinite. Premium ammo is double, so the pistol's
		// -1 gives -2 and the rifle's 60 gives 120.
		script.isInfiniteAmmo = ammo < 0;
		script.ammo = ammo;
		script.premiumAmmo = ammo * 2;
		// Every part is named from the weapon name: Pistol gives Weapon_Pistol, PistolFireSound,
		// PistolModel, PistolRedTexture and PistolBlueTexture.
		script.fireSound = Sound(name + "FireSound");
		GameObject model = Obj(name + "Model", weapon.transform, Vector3.zero);
		WeaponModelGraphicsScript graphics = model.AddComponent<WeaponModelGraphicsScript>();
		graphics.redTexture = Tex(name + "RedTexture");
		graphics.blueTexture = Tex(name + "BlueTexture");
		Look(model);
		return Register(weapon);
	}

	static GameObject NamePlate(Transform player, float height)
	{
		// The plate sits the given height above the player's origin, with a TextMesh child that
		// has a renderer.
		GameObject plate = Obj("NamePlate", player, new Vector3(0, height, 0));
		plate.AddComponent<NamePlate>();
		GameObject text = Obj("NamePlateTextMesh", plate.transform, Vector3.zero);
		text.AddComponent<TextMesh>();
		Look(text);
		return plate;
	}

	static MiniMapElement PlayerIcon(GameObject player, string prefix, MiniMap2D.MiniMapDisplayType type)
	{
		MiniMapElement element = player.AddComponent<MiniMapElement>();
		element.miniMapDisplayType = type;
		// The team textures are 20 pixels and the local-player one is 7; all are named from the
		// prefix, so "soldier" gives soldierRedTeamTexture and so on.
		element.redTeamTexture = Tex(prefix + "RedTeamTexture", 20, 20);
		element.blueTeamTexture = Tex(prefix + "BlueTeamTexture", 20, 20);
		element.noTeamTexture = Tex(prefix + "NoTeamTexture", 20, 20);
		element.localPlayerTexture = Tex(prefix + "LocalPlayerTexture", 7, 7);
		element.displayOrientation = true;
		return element;
	}

	static SetPlayerModelColorScript ModelColor(GameObject player)
	{
		SetPlayerModelColorScript color = player.AddComponent<SetPlayerModelColorScript>();
		// Every player type gets textures with these same two names.
		color.redTex = Tex("redTex");
		color.blueTex = Tex("blueTex");
		return color;
	}

	/// <summary>
	/// The three plain styles that open both the soldier skin and the racer skin.
	/// </summary>
	static readonly string[] DamageOverlayStyles = { "LargeDamageOverlayStyle", "MediumDamageOverlayStyle", "SmallDamageOverlayStyle" };

	static string[] TeamStyles(string[] plain, params string[] perTeam)
	{
		// Plain names come first, then a _Red and _Blue pair for each name. The soldier's 5 plain
		// and 6 paired names give 5 + 12 = 17 styles, with index 5 SoldierHealthDamaged_Red and
		// index 6 SoldierHealthDamaged_Blue.
		string[] styles = new string[plain.Length + perTeam.Length * 2];
		plain.CopyTo(styles, 0);
		for (int i = 0; i < perTeam.Length; i++)
		{
			styles[plain.Length + 2 * i] = perTeam[i] + "_Red";
			styles[plain.Length + 2 * i + 1] = perTeam[i] + "_Blue";
		}
		return styles;
	}

	/// <summary>
	/// The soldier: its controller from the ground up to 2, the camera at 1.6 holding the weapons,
	/// a pick-me-up trigger from 2.5 to 3.5 up: it meets a car's top collider, never the elevator's
	/// trigger (two triggers of one soldier in it would leave the soldier parented to the elevator).
	/// </summary>
	static GameObject Soldier()
	{
		// The order of weaponNames and weapons must follow NetworkFPSPlayerScript.Weapon, because
		// each held model casts its index to that enum.
		string[] weaponNames = { "Pistol", "AssaultRifle", "RocketLauncher", "Sniper" };
		// Pistol: 10 falling to 5 over 100, a shot every 0.3 s, infinite ammo. Rifle: 8 to 4 over
		// 80, 0.1 s, 60 rounds. Rocket launcher: 50 to 25 over 100, 1 s, 5 rounds. Sniper: 40 at
		// both ends over 200, 1.5 s, 10 rounds.
		GameObject[] weapons =
		{
			Weapon(weaponNames[0], 10, 5, 100, 0.3f, -1),
			Weapon(weaponNames[1], 8, 4, 80, 0.1f, 60),
			Weapon(weaponNames[2], 50, 25, 100, 1.0f, 5),
			Weapon(weaponNames[3], 40, 40, 200, 1.5f, 10)
		};

		GameObject soldier = Tagged(Obj("Soldier", Vector3.zero), "GameModePlayer");
		NetworkView view = soldier.AddComponent<NetworkView>();
		CharacterController controller = soldier.AddComponent<CharacterController>();
		controller.height = 2;
		controller.radius = 0.5f;
		// The controller spans y 0 to 2, with its foot at the soldier's origin.
		controller.center = new Vector3(0, 1, 0);
		DamageReceiver hp = soldier.AddComponent<DamageReceiver>();
		hp.maxHealth = 100;
		hp.becomeInvincibleOnDeath = true;
		hp.onDamageSound = Sound("soldierDamageSound");

		GameObject camera = Obj("PlayerCamera", soldier.transform, new Vector3(0, 1.6f, 0));
		camera.AddComponent<Camera>();
		// The camera takes the MouseY axis and the body, below, takes MouseX, so the two look axes
		// are split between camera and body.
		camera.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseY;
		Obj("Weapons", camera.transform, Vector3.zero);
		FPS_Crosshair crosshair = Obj("FPS_Crosshair", camera.transform, Vector3.zero).AddComponent<FPS_Crosshair>();
		crosshair.crosshairTexture = Tex("crosshairTexture", 32, 32);
		// The 32-pixel crosshair at (624,496) is centred on (640,512), the middle of a 1280 by
		// 1024 screen, the size the full-screen textures use.
		crosshair.position = new Rect(624, 496, 32, 32);
		// One point 1 up serves as both the turret target and the missile target location.
		Transform turretTarget = Obj("TurretTarget", soldier.transform, new Vector3(0, 1, 0)).transform;

		NetworkFPSPlayerScript player = soldier.AddComponent<NetworkFPSPlayerScript>();
		player.weaponPrefabs = weapons;
		player.weaponSwitchDelay = 1;
		player.turretTargetTransform = turretTarget;
		player.cameraLocation = camera.transform;
		player.switchWeaponSound = Sound("switchWeaponSound");
		player.endSpeedBoostSound = Sound("endSpeedBoostSound");
		player.endDamageBoostSound = Sound("endDamageBoostSound");

		soldier.AddComponent<FPS_Walker_CS>();
		soldier.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseX;
		soldier.AddComponent<LockCursorScript>();
		PlayerIcon(soldier, "soldier", MiniMap2D.MiniMapDisplayType.Soldier);
		MissileTarget(soldier, Team.None, turretTarget);
		ModelColor(soldier);
		// The spawn points Build makes are named FPSSpawnpoint_Red and FPSSpawnpoint_Blue.
		soldier.AddComponent<Network_RespawnableObject>().respawnPointName = "FPSSpawnpoint";
		view.observed = soldier.AddComponent<Network_FPSRigidbody>();

		GameObject model = Obj("Model", soldier.transform, Vector3.zero);
		Look(Obj("Body", model.transform, new Vector3(0, 1, 0)));
		Transform spine = Obj("Spine", model.transform, new Vector3(0, 1.4f, 0)).transform;
		FPSWeaponAnimScript firstAnim = null;
		for (int i = 0; i < weaponNames.Length; i++)
		{
			// Each held model hangs off the spine, 0.3 to the right and 0.4 ahead, tagged
			// FPSWeaponModel, with idle, running, jump and shoot clips.
			GameObject held = Tagged(Obj(weaponNames[i] + "Held", spine, new Vector3(0.3f, 0, 0.4f)), "FPSWeaponModel");
			Anim(held, "idle", "running", "jump", "shoot");
			FPSWeaponAnimScript anim = held.AddComponent<FPSWeaponAnimScript>();
			anim.myWeapon = (NetworkFPSPlayerScript.Weapon)i;
			anim.upperBodyJoint = spine;
			Look(held);
			if (firstAnim == null)
			{
				// The first held model's script, the pistol's, is the one handed to the animation
				// controller.
				firstAnim = anim;
			}
		}
		soldier.AddComponent<FPSAnimationControllerScript>().myWeaponAnimScript = firstAnim;

		GameObject pickMeUp = Obj("PickMeUp_Collider", soldier.transform, Vector3.zero);
		pickMeUp.AddComponent<NetworkView>();
		// 2.5 wide, wider than the controller's 1-unit diameter.
		Box(pickMeUp, new Vector3(0, 3, 0), new Vector3(2.5f, 1, 2.5f), true);
		pickMeUp.AddComponent<FPS_PickMeUpScript>();
		// The name plate at 3.8 clears the top of the pick-me-up trigger at 3.5.
		NamePlate(soldier.transform, 3.8f);

		Soldier_GUIScript gui = soldier.AddComponent<Soldier_GUIScript>();
		gui.soldierGUISkin = Levels.Skin("SoldierSkin", TeamStyles(new string[] { DamageOverlayStyles[0], DamageOverlayStyles[1], DamageOverlayStyles[2], "SoldierChargeOn", "SoldierChargeOff" },
			"SoldierHealthDamaged", "SoldierHealthNormal", "SoldierKillRatingPremium", "SoldierKillRatingNormal", "SoldierAmmoInfinite", "SoldierAmmoNormal"));
		gui.maxSoldierIconSize = new Vector2(128, 64);
		gui.maxSoldierWeaponIconSize = new Vector2(192, 96);
		// The HUD icons stack at x 40, every 80 pixels from y 560 to 880.
		gui.soldierChargeIconLocation = new Vector2(40, 560);
		gui.soldierKillsIconLocation = new Vector2(40, 640);
		gui.soldierHealthIconLocation = new Vector2(40, 720);
		gui.soldierAmmoIconLocation = new Vector2(40, 800);
		gui.soldierWeaponIconLocation = new Vector2(40, 880);
		// Four textures per team, one for each weapon.
		gui.weaponTexturesRed = Texes("weaponTexturesRed", 4, 192, 96);
		gui.weaponTexturesBlue = Texes("weaponTexturesBlue", 4, 192, 96);
		gui.healthDamageGUI_duration = 1;
		return Register(soldier);
	}

	/// <summary>
	/// The car: its two colliders from 0.25 to 3 up and 4 long, passing hits to its DamageReceiver;
	/// the launcher goes under Weapons, 1.5 up, firing from 3 ahead.
	/// </summary>
	static GameObject Racer(GameObject missileLauncher)
	{
		GameObject racer = Tagged(Obj("Racer", Vector3.zero), "GameModePlayer");
		NetworkView view = racer.AddComponent<NetworkView>();
		Rigidbody body = racer.AddComponent<Rigidbody>();
		body.useGravity = false;
		DamageReceiver hp = racer.AddComponent<DamageReceiver>();
		hp.maxHealth = 100;
		hp.onDamageSound = Sound("racerDamageSound");

		// The turret target and the shield both sit 1.2 up.
		Transform turretTarget = Obj("TurretTarget", racer.transform, new Vector3(0, 1.2f, 0)).transform;
		GameObject shield = Obj("Shield", racer.transform, new Vector3(0, 1.2f, 0));
		Look(shield);
		Obj("Main_Camera", racer.transform, new Vector3(0, 4, -8)).AddComponent<Camera>();
		Obj("Weapons", racer.transform, new Vector3(0, 1.5f, 0));
		// The top collider spans 1 to 3 up and the bottom 0.25 to 0.95; both are 2 wide and pass
		// their hits to hp.
		Collider(racer, "Collider_Top", new Vector3(0, 2, 0), new Vector3(2, 2, 4), hp);
		Collider(racer, "Collider_Bottom", new Vector3(0, 0.6f, 0), new Vector3(2, 0.7f, 4), hp);
		Obj("CenterOfMass", racer.transform, new Vector3(0, 0.5f, 0.5f));
		Obj("dummy_backOfCar", racer.transform, new Vector3(0, 0.5f, -2));
		Obj("Racer_PassengerSeat", racer.transform, new Vector3(0, 3, -1));
		// The smoke trail's emitter starts with emission off.
		Emitter(Obj("RacerSmokeTrail", racer.transform, new Vector3(0, 1, -2))).emit = false;

		GameObject model = Obj("Model", racer.transform, Vector3.zero);
		Look(Obj("Body", model.transform, new Vector3(0, 1, 0)));
		Anim(model, "charge", "carGun", "passengerGun");
		// The model's own NetworkView observes the animation sync.
		model.AddComponent<NetworkView>().observed = model.AddComponent<NetworkSyncAnimation_Racer>();
		GameObject turret = Obj("PassengerTurret", model.transform, new Vector3(0, 2.2f, -1));
		turret.AddComponent<PassengerTurretControlScript>().enabled = false;
		Look(turret);
		GameObject bonnet = Obj("OnBonnet", model.transform, new Vector3(0, 1.6f, 1.5f));
		bonnet.AddComponent<OnBonnetScript>();
		Emitter(bonnet);
		Look(bonnet);
		GameObject trail = Obj("Trailing", model.transform, new Vector3(0, 0.5f, -2));
		trail.AddComponent<TrailingScript>();
		Emitter(trail);
		Look(trail);
		GameObject blobShadow = Obj("BlobShadow", racer.transform, new Vector3(0, 8.246965f, 0));
		blobShadow.AddComponent<Projector>();
		blobShadow.AddComponent<BlobShadowController>();
		NamePlate(racer.transform, 4);

		NetworkRacerPlayerScript player = racer.AddComponent<NetworkRacerPlayerScript>();
		player.turretTargetTransform = turretTarget;
		player.racerMissileLauncherPrefab = missileLauncher;
		// Made with no parent, so it is a separate scene object at the origin, apart from the
		// registered racer.
		player.myRespawnGameObject = Obj("RacerRespawnPoint", Vector3.zero);
		player.shield = shield.transform;
		// Found by name, so renaming the Main_Camera child leaves cameraLocation null.
		player.cameraLocation = racer.transform.Find("Main_Camera");

		racer.AddComponent<CSharpCarScript>();
		racer.AddComponent<Racer_DamageGiver>();
		racer.AddComponent<Racer_ChargeCounter>();
		racer.AddComponent<Racer_LapCounter>();
		racer.AddComponent<RacerAnimationControllerScript>();
		racer.AddComponent<LockCursorScript>();
		PlayerIcon(racer, "pilot", MiniMap2D.MiniMapDisplayType.Pilot);
		MissileTarget(racer, Team.None, turretTarget);
		ModelColor(racer);
		racer.AddComponent<Network_RespawnableObject>();
		// Each NetworkView has a single observed component, so a second view is added for the
		// rotation sync.
		view.observed = racer.AddComponent<Network_PosSync>();
		racer.AddComponent<NetworkView>().observed = racer.AddComponent<Network_RotateSync>();

		Racer_GUIScript gui = racer.AddComponent<Racer_GUIScript>();
		// 5 plain and 7 paired names give 5 + 14 = 19 styles.
		gui.racerGUISkin = Levels.Skin("RacerSkin", TeamStyles(new string[] { DamageOverlayStyles[0], DamageOverlayStyles[1], DamageOverlayStyles[2], "PilotHealth_Damaged", "PilotWrongway" },
			"PilotHealth_Shielded", "PilotHealth", "PilotChargeOn", "PilotChargeOff", "PilotLevel", "PilotSpeed_Premium", "PilotSpeed"));
		gui.chargeCounterTexture = Tex("chargeCounterTexture", 128, 64);
		gui.healthTexture = Tex("healthTexture", 128, 64);
		gui.speedTexture = Tex("speedTexture", 128, 64);
		gui.levelTexture = Tex("levelTexture", 128, 64);
		// The 256 by 128 wrong-way sign at x 512 is centred on x 640 of a 1280-wide screen.
		gui.wrongwayTexture = Tex("wrongwayTexture", 256, 128);
		// Level, charge, health and speed stack at x 40, at y 520, 600, 700 and 800.
		gui.levelX = 40;
		gui.levelY = 520;
		gui.chargeCounterX = 40;
		gui.chargeCounterY = 600;
		gui.healthX = 40;
		gui.healthY = 700;
		gui.speedX = 40;
		gui.speedY = 800;
		gui.wrongwayX = 512;
		gui.wrongwayY = 400;
		return Register(racer);
	}

	/// <summary>
	/// Adds a solid box child at the racer's origin whose DamageReceiverChild passes hits to the
	/// root's receiver.
	/// </summary>
	static void Collider(GameObject racer, string name, Vector3 center, Vector3 size, DamageReceiver owner)
	{
		GameObject part = Obj(name, racer.transform, Vector3.zero);
		Box(part, center, size, false);
		part.AddComponent<DamageReceiverChild>().damageReceiverOwner = owner;
	}

	/// <summary>
	/// The hacker: no body in the world; its Minimap camera looks straight down from wherever the
	/// player stands (200 up when logged out). Board and HUD scripts start disabled: the owner's
	/// setup turns them on after OnStart.
	/// </summary>
	static GameObject Hacker()
	{
		// Tagged PuzzlePlayer, not GameModePlayer like the other two player prefabs.
		GameObject hacker = Tagged(Obj("Hacker", Vector3.zero), "PuzzlePlayer");
		hacker.AddComponent<NetworkView>();
		hacker.AddComponent<DamageReceiver>();
		Obj("MainCamera", hacker.transform, Vector3.zero).AddComponent<Camera>();
		NamePlate(hacker.transform, 2.6f);

		NetworkPuzzlePlayerScript player = hacker.AddComponent<NetworkPuzzlePlayerScript>();
		string[] sounds = { "itemCollectSound", "levelUpSound", "levelDownSound", "logoutSound", "loginSound", "bootedSound", "matchSound" };
		player.itemCollectSound = Sound(sounds[0]);
		player.levelUpSound = Sound(sounds[1]);
		player.levelDownSound = Sound(sounds[2]);
		player.logoutSound = Sound(sounds[3]);
		player.loginSound = Sound(sounds[4]);
		player.bootedSound = Sound(sounds[5]);
		player.matchSound = Sound(sounds[6]);
		player.progressBarUpdateSpeed = 0.5f;
		// Found by name, like the racer's camera.
		player.cameraLocation = hacker.transform.Find("MainCamera");

		Bejeweled board = hacker.AddComponent<Bejeweled>();
		board.jewelSize = 64;
		// An 8 by 8 board of 64-pixel jewels covers 512 pixels square, from (60,330) to (572,842),
		// just above the progress bar at y 850.
		board.boardSize = 8;
		board.boardPosX = 60;
		board.boardPosY = 330;
		// One image per JewelType name, each named jewel plus that name; casting i assumes the
		// enum's values run from 0 to count - 1.
		board.jewelImages = new Texture2D[System.Enum.GetNames(typeof(JewelType)).Length];
		for (int i = 0; i < board.jewelImages.Length; i++)
		{
			board.jewelImages[i] = Tex("jewel" + (JewelType)i, 64, 64);
		}
		board.jewelGlowImage = Tex("jewelGlowImage");
		board.highlightImage = Tex("highlightImage");
		board.defaultGuiStyle = Style("jewelStyle");
		board.enabled = false;

		HackerGui gui = hacker.AddComponent<HackerGui>();
		gui.hackerGUISkin = Levels.Skin("HackerSkin", "HackerLevelUp_1");
		gui.progressBarPosX = 120;
		gui.progressBarPosY = 850;
		gui.progressBarWidth = 400;
		gui.progressBarHeight = 30;
		gui.progressBarImage = Tex("progressBarImage", 400, 30);
		// The progress bar image is also the background of the default style.
		gui.defaultGuiStyle = Style("progressBarStyle", gui.progressBarImage);
		gui.LoggedinBaseImageBlue = Tex("LoggedinBaseImageBlue", 1280, 1024);
		gui.loggedinBaseImageRed = Tex("loggedinBaseImageRed", 1280, 1024);
		gui.LoggedinOverlayImageBlue = Tex("LoggedinOverlayImageBlue", 1280, 1024);
		gui.LoggedinOverlayImageRed = Tex("LoggedinOverlayImageRed", 1280, 1024);
		gui.LoggedoutBaseImageBlue = Tex("LoggedoutBaseImageBlue", 1280, 1024);
		gui.LoggedoutBaseImageRed = Tex("LoggedoutBaseImageRed", 1280, 1024);
		gui.LoggedoutOverlayImageBlue = Tex("LoggedoutOverlayImageBlue", 1280, 1024);
		gui.LoggedoutOverlayImageRed = Tex("LoggedoutOverlayImageRed", 1280, 1024);
		gui.FightingOverlayImageBlue = Tex("FightingOverlayImageBlue", 1280, 1024);
		gui.FightingOverlayImageRed = Tex("FightingOverlayImageRed", 1280, 1024);
		gui.HackerFightWinImage = Tex("HackerFightWinImage", 512, 512);
		gui.HackerBootedImage = Tex("HackerBootedImage", 2048, 2048);
		gui.HackerFightCountDownImages = Texes("HackerFightCountDownImages", 3, 512, 512);
		gui.RedBaseTag = Tex("RedBaseTag", 250, 84);
		gui.BlueBaseTag = Tex("BlueBaseTag", 250, 84);
		gui.RedMidTag = Tex("RedMidTag", 250, 84);
		gui.BlueMidTag = Tex("BlueMidTag", 250, 84);
		gui.RedUnlockTag = Tex("RedUnlockTag", 250, 84);
		gui.BlueUnlockTag = Tex("BlueUnlockTag", 250, 84);
		gui.MainButtonPosX = 1000;
		gui.MainButtonPosY = 880;
		gui.MainButtonWidth = 240;
		gui.MainButtonHeight = 100;
		gui.MainButtonText = "Logout";
		gui.LevelPanelStyle = Style("LevelPanelStyle");
		gui.LogoutButtonNormalStyle = Style("LogoutButtonNormalStyle");
		gui.LogoutButtonAttackedStyle = Style("LogoutButtonAttackedStyle");
		gui.LogoutButtonRefreshStyle = Style("LogoutButtonRefreshStyle");
		gui.ChallengerNameStyle = Style("ChallengerNameStyle");
		gui.DamageOverlayStyle = Style("DamageOverlayStyle");
		gui.healthDamageGUI_duration = 1;
		gui.levelUpMessagePosition = new Vector2(400, 400);
		gui.levelUpMessageSize = new Vector2(480, 120);
		gui.enabled = false;

		GameObject minimap = Obj("Minimap", hacker.transform, Vector3.zero);
		// A pitch of 90 points the camera straight down. Orthographic size 120 shows 240 units top
		// to bottom, and the rect takes 99% of the width and the bottom 80% of the height.
		minimap.transform.rotation = Quaternion.Euler(90, 0, 0);
		Camera camera = minimap.AddComponent<Camera>();
		camera.orthographicSize = 120;
		camera.rect = new Rect(0, 0, 0.99f, 0.8f);
		MinimapGui map = minimap.AddComponent<MinimapGui>();
		map.legendSizeW = 64;
		map.legendSizeH = 64;
		string[] icons = { "HackerSelfIcon", "HackerTurretIconRed", "HackerTurretIconBlue", "HackerTurretIconNone", "HackerTurretRangeIcon",
			"RedHackerNodeIcon", "BlueHackerNodeIcon", "RedBaseLegendImage", "BlueBaseLegendImage", "NeutralBaseLegendImage",
			"SoldierIconRed", "SoldierIconBlue", "PilotIconRed", "PilotIconBlue", "HackerIconRed", "HackerIconBlue" };
		// t[i] follows icons[i], so reordering the names changes which field gets which texture.
		Texture2D[] t = new Texture2D[icons.Length];
		for (int i = 0; i < icons.Length; i++)
		{
			t[i] = Tex(icons[i]);
		}
		map.HackerSelfIcon = t[0];
		map.HackerTurretIconRed = t[1];
		map.HackerTurretIconBlue = t[2];
		map.HackerTurretIconNone = t[3];
		map.HackerTurretRangeIcon = t[4];
		map.RedHackerNodeIcon = t[5];
		map.BlueHackerNodeIcon = t[6];
		map.RedBaseLegendImage = t[7];
		map.BlueBaseLegendImage = t[8];
		map.NeutralBaseLegendImage = t[9];
		map.SoldierIconRed = t[10];
		map.SoldierIconBlue = t[11];
		map.PilotIconRed = t[12];
		map.PilotIconBlue = t[13];
		map.HackerIconRed = t[14];
		map.HackerIconBlue = t[15];
		map.OwnBaseStyle = Style("OwnBaseStyle");
		map.EnemyBaseStyle = Style("EnemyBaseStyle");
		map.OwnMiddleStyle = Style("OwnMiddleStyle");
		map.EnemyMiddleStyle = Style("EnemyMiddleStyle");
		map.UnderlyStyleBlue = Style("UnderlyStyleBlue");
		map.UnderlyStyleRed = Style("UnderlyStyleRed");
		map.UnderlyStyleNone = Style("UnderlyStyleNone");
		map.LockedoutStyle = Style("LockedoutStyle");
		map.LockedStyle = Style("LockedStyle");
		map.UnlockedStyleYours = Style("UnlockedStyleYours");
		map.UnlockedStyleTheirs = Style("UnlockedStyleTheirs");
		map.PlayerNameStyle = Style("PlayerNameStyle");
		map.defaultGuiStyle = Style("minimapStyle");
		map.enabled = false;
		return Register(hacker);
	}
}
