using UnityEngine;

public class DeathExplosionScript : MonoBehaviour
{
    ParticleEmitter myEmitter;
    public AudioClip explosionSound;

	void Start ()
    {
        //get the emitter.
        myEmitter = gameObject.GetComponent<ParticleEmitter>();

        //play explosion sound clip
        AudioSource.PlayClipAtPoint(explosionSound, transform.position);

        //play it for a second then delete self.
        Invoke("StopEmitting", 1.0f);
	}

    public void StopEmitting()
    {
        myEmitter.emit = false;
        // Particles already emitted keep living, so the two-second wait lets them fade before
        // removal.
        Invoke("DestroySelf", 2.0f);
    }

    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
