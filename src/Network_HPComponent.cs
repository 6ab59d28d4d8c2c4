using UnityEngine;

public class Network_HPComponent : MonoBehaviour
{
	//Maximum health 
	public int maxHealth; 
	
	//Current health floor at 0(death)
	private int currentHealth;

	void Start () 
	{
		// Health starts at maxHealth, so set maxHealth before Start.
		Reset();
	}
	

	public void ReceiveHealing ( int healAmount) 
	{
		//Recieving heals is the same as taking a negative damage
		SetHealth( currentHealth + healAmount);
	}
	public void TakeDamage ( int damage) 
	{
		// Damage beyond remaining health stops at 0, e.g. 30 - 50 gives 0.
		SetHealth( currentHealth - damage);
	}

	public void Reset ()
	{
		//Reset the current health to the maximum health
		currentHealth = maxHealth;
	}

	public int GetHealth () 
	{
		//Return the current health;
		return currentHealth;
	}

	public void SetHealth ( int newhealth)
	{
		//New health is applied to the currentHealth;
		currentHealth = newhealth;

		//If currentHealth is less than 0, than its value is set to 0
		if ( currentHealth < 0)
		{
			currentHealth = 0;
		}
		//If currentHealth is greater than maxHealth, its value is set to maxHealth
		if ( currentHealth > maxHealth)
		{
			currentHealth = maxHealth;
		}

		// Peers receive the already clamped value; Others excludes the sender, whose own copy was
		// set above.
		networkView.RPC("RPCUpdateHealth", RPCMode.Others, currentHealth);
	}

	[RPC]
	private void RPCUpdateHealth ( int newHP)
		{
			//Health received from the network is kept between 0 and maxHealth
			currentHealth = Mathf.Clamp( newHP, 0, maxHealth);
		}
}
