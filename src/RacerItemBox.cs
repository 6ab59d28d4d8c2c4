/*
 * Pickup box for racers: when the local racer touches it, it grants a random item for its
 * configured mode, premium if the racer was near top speed. The box then hides at a tagged
 * off-track position and returns after the item manager's respawn delay.
 */
using UnityEngine;

public class RacerItemBox : MonoBehaviour {
	
	private Network_ItemManager itemManager;
	public GameMode modeItemIsFor = GameMode.None;
	
	private Texture colorOfBox;
	public Texture fpsItemBoxTex;
	public Texture racerItemBoxTex;
	public Texture puzzleItemBoxTex;
	
	private float itemRespawnDelay = 10f;
	private Vector3 hiddenNode;
	private Vector3 myPos;
	
	public AudioClip onCollectSound;
	
	private bool isUsed = false;

	void Awake()
	{
		itemManager = HelperFunctions.FindObjectOfType<Network_ItemManager>();
	}
	
	// Use this for initialization
	void Start () {
		switch(modeItemIsFor)
		{
				case GameMode.FPS:
					colorOfBox = fpsItemBoxTex;
					break;
				case GameMode.Racer:
					colorOfBox = racerItemBoxTex;
					break;
				case GameMode.Puzzle:
					colorOfBox = puzzleItemBoxTex;
					break;
		}
		
		// The texture is applied to the child named racerItemBox; a mode other than FPS, Racer or
		// Puzzle leaves colorOfBox unset.
		Renderer rend = this.transform.Find("racerItemBox").gameObject.GetComponent<Renderer>();
		rend.material.mainTexture = colorOfBox;

		itemRespawnDelay = itemManager.itemRespawnDelay;
		hiddenNode = GameObject.FindWithTag("Hidden_Racer_Charges").transform.position;
		myPos = gameObject.transform.position;
	}

	void OnTriggerEnter (Collider other) {
		
		// Blocks repeat triggers while the box is hidden and waiting to respawn.
		if(isUsed)
			return;
		
		Transform rootOfObject = other.gameObject.transform.root;
		
		GameObject rootGameObject = rootOfObject.gameObject;
		
		NetworkRacerPlayerScript racePlayerScript = rootGameObject.GetComponent<NetworkRacerPlayerScript>();

		
		if(racePlayerScript != null)
		{
			if(racePlayerScript.localPlayer)
			{
			// The pickup is premium when the speed ratio reaches the racer's threshold: at speed
			// 45 of a max of 50 the ratio is 0.9, which is premium if speedRatioForPremium is 0.8.
			float speedRatio = racePlayerScript.GetCurrentSpeed() / racePlayerScript.GetMaxSpeed();
			print("hit speed % of max speed = "+speedRatio);
			bool premiumRank = false;
			if(speedRatio >= racePlayerScript.speedRatioForPremium)
				premiumRank = true;
			
			NetworkPlayerNode playerNode = racePlayerScript.GetPlayerNode();

			if(playerNode!=null)
			{
				itemManager.AddRandomItem(playerNode.GetTeam(), modeItemIsFor, premiumRank, playerNode);			
			}
			}
			// The box hides and respawns for any racer, but only a local racer is given an item.
			this.gameObject.transform.position = hiddenNode;
			isUsed = true;
			Invoke("RespawnWithDelay", itemRespawnDelay);
			AudioSource.PlayClipAtPoint(onCollectSound,transform.position);
		}
	}
	
	void RespawnWithDelay()
	{
			gameObject.transform.position = myPos;
			isUsed = false;
	}
	
}
