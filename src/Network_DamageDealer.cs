/*
 * On a collision, the owning peer sends a damage record with damageWhenHit and the stored player
 * node to the object it struck. SetNetworkPlayerNode should run first, or that node is null.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;


public class Network_DamageDealer : UnityEngine.MonoBehaviour
{
  public Network_DamageDealer()
  {
    return;
  }

  public void SetNetworkPlayerNode(NetworkPlayerNode node)
  {
    playerNode = node;
    Debug.Log((object)("Network_DamageDealer set to " + NetworkPlayerConnectionInfo.NetworkPlayerInfo(
      node.networkPlayer)));
    return;
  }

  public void OnCollisionEnter(UnityEngine.Collision collision)
  {
    // Only the peer that owns this networkView sends damage. Every other copy returns here.
    if (!base.networkView.isMine)
      return;
    UnityEngine.GameObject gameObject;
    gameObject = collision.gameObject;
    UnityEngine.MonoBehaviour.print((object)(" Network_DamageDealer hit " + gameObject.name));
    DamageReceiverComponent.DamageInfo damageInfo;
    damageInfo = new DamageReceiverComponent.DamageInfo(
      damageWhenHit, playerNode);
    // DontRequireReceiver lets a hit on an object without a ReceiveDamage method pass without an
    // error.
    gameObject.SendMessage("ReceiveDamage", (object)damageInfo, UnityEngine.SendMessageOptions.DontRequireReceiver);
    return;
  }

  public float damageWhenHit;

  private NetworkPlayerNode playerNode;

  private NetworkPlayerConnectionInfo gameSetupScript;
}
