using UnityEngine;

/// <summary>
/// Ramming: the owner's car, moving at minimumSpeedForDamage or more, sends damageWhenHit to what
/// it runs into, credited to its player, as Network_DamageDealer does for projectiles. One object
/// is hurt at most once per timeBetweenHits, however many of the car's colliders touch it.
/// </summary>
public class Racer_DamageGiver : MonoBehaviour
{
	public float damageWhenHit = 10.0f;
	public float minimumSpeedForDamage = 5.0f;
	public float timeBetweenHits = 0.5f;

	private NetworkPlayerNode playerNode;
	private Transform lastHitRoot;
	private float lastHitTime = -1000.0f;

	public void SetNetworkPlayerNode(NetworkPlayerNode node)
	{
		playerNode = node;
	}

	public void OnCollisionEnter(Collision collision)
	{
		// Only the owner's copy deals damage, so a hit seen on every peer is applied once.
		if (playerNode == null || !networkView.isMine)
			return;

		GameObject hitObject = collision.gameObject;
		if (hitObject == null || hitObject.transform.root == transform.root)
			return;

		if (rigidbody == null || rigidbody.velocity.magnitude < minimumSpeedForDamage)
			return;

		Transform hitRoot = hitObject.transform.root;
		if (hitRoot == lastHitRoot && Time.time - lastHitTime < timeBetweenHits)
			return;
		lastHitRoot = hitRoot;
		lastHitTime = Time.time;

		print("Racer_DamageGiver rammed " + hitObject.name);
		DamageReceiverComponent.DamageInfo damageInfo = new DamageReceiverComponent.DamageInfo(damageWhenHit, playerNode);
		hitObject.SendMessage("ReceiveDamage", damageInfo, SendMessageOptions.DontRequireReceiver);
	}
}
