using UnityEngine;

public class FPS_ExplosivePileScript : MonoBehaviour
{
    public AudioClip onChargeSound;

    public void OnTriggerEnter(Collider collider)
    {
        //get the script of the player penetrating the explosive pile.
        NetworkFPSPlayerScript player = collider.gameObject.transform.root.GetComponent<NetworkFPSPlayerScript>();

        // Players already holding a charge get nothing.
        if (player && !player.HasCharge())
        {
            player.SetHasCharge(true);

            //play the sound of picking up charge.
            AudioSource.PlayClipAtPoint(onChargeSound, transform.position);
        }
    }
}
