using UnityEngine;

/// <summary>
/// A trigger that throws the local soldier who steps on it up and along the pad's forward. The
/// pad carries the soldier on its CharacterController until it lands, with the walker held still
/// meanwhile; the soldier is told it is on the pad from trigger enter to exit.
/// </summary>
public class JumpPadScript : MonoBehaviour
{
	public float launchUpSpeed = 15.0f;
	public float launchForwardSpeed = 10.0f;
	public float gravity = 20.0f;
	public float maxFlightTime = 5.0f;
	public AudioClip launchSound;

	private NetworkFPSPlayerScript playerOnPad;
	private NetworkFPSPlayerScript launchedPlayer;
	private Vector3 velocity;
	private float flightTime;

	public void OnTriggerEnter(Collider collider)
	{
		NetworkFPSPlayerScript player = collider.gameObject.transform.root.GetComponent<NetworkFPSPlayerScript>();

		// Only the owner moves its soldier; passengers ride with their car.
		if (player == null || !player.localPlayer || player.isPassenger)
		{
			return;
		}

		player.SetOnJumpPad(this);
		playerOnPad = player;

		if (launchedPlayer == null)
		{
			launchedPlayer = player;
			velocity = transform.TransformDirection(new Vector3(0, launchUpSpeed, launchForwardSpeed));
			flightTime = 0;

			FPS_Walker_CS walker = player.GetComponent<FPS_Walker_CS>();
			if (walker != null)
			{
				walker.SetAllowMovement(false);
			}

			if (launchSound)
			{
				AudioSource.PlayClipAtPoint(launchSound, transform.position);
			}
		}
	}

	public void OnTriggerExit(Collider collider)
	{
		NetworkFPSPlayerScript player = collider.gameObject.transform.root.GetComponent<NetworkFPSPlayerScript>();
		if (player != null && player.localPlayer)
		{
			player.SetOffJumpPad();
			if (player == playerOnPad)
			{
				playerOnPad = null;
			}
		}
	}

	void FixedUpdate()
	{
		if (launchedPlayer == null)
		{
			return;
		}

		// A dead soldier loses its controller at once, which ends the flight.
		CharacterController controller = launchedPlayer.GetComponent<CharacterController>();
		if (controller == null)
		{
			launchedPlayer = null;
			return;
		}

		velocity.y -= gravity * Time.deltaTime;
		flightTime += Time.deltaTime;
		CollisionFlags flags = controller.Move(velocity * Time.deltaTime);

		if ((velocity.y < 0 && (flags & CollisionFlags.CollidedBelow) != 0) || flightTime >= maxFlightTime)
		{
			Land();
		}
	}

	private void Land()
	{
		FPS_Walker_CS walker = launchedPlayer.GetComponent<FPS_Walker_CS>();
		if (walker != null)
		{
			walker.SetAllowMovement(true);
		}
		launchedPlayer = null;
	}

	/// <summary>
	/// A soldier dying on the pad gets no trigger exit, so the pad lets go of it here; its respawn
	/// allows movement again.
	/// </summary>
	public void PlayerDiedWhileOnJumpPad()
	{
		if (playerOnPad != null)
		{
			playerOnPad.SetOffJumpPad();
		}
		playerOnPad = null;
		launchedPlayer = null;
	}
}
