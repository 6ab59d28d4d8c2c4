using UnityEngine;

/// <summary>
/// The local soldier's walking: Horizontal and Vertical move it on its CharacterController relative
/// to its facing, Jump jumps from the ground, and gravity pulls it down. While movement is not
/// allowed it leaves the body alone.
/// </summary>
public class FPS_Walker_CS : MonoBehaviour
{
	public float speed = 6.0f;
	public float jumpSpeed = 8.0f;
	public float gravity = 20.0f;

	private float speedMultiplier = 1.0f;
	private bool allowMovement = true;
	private bool grounded = false;
	private Vector3 moveDirection = Vector3.zero;

	private FPSAnimationControllerScript animScript;

	void Start()
	{
		animScript = GetComponent<FPSAnimationControllerScript>();
	}

	void FixedUpdate()
	{
		if (!allowMovement)
		{
			return;
		}

		// The controller is removed while respawning and added again afterwards.
		CharacterController controller = GetComponent<CharacterController>();
		if (controller == null)
		{
			return;
		}

		if (grounded)
		{
			moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
			moveDirection = transform.TransformDirection(moveDirection);
			moveDirection.y = 0;
			moveDirection *= speed * speedMultiplier;

			if (Input.GetButton("Jump"))
			{
				moveDirection.y = jumpSpeed;
				if (animScript != null)
				{
					animScript.TryPlayJump();
				}
			}
			else if (animScript != null)
			{
				if (moveDirection.sqrMagnitude > 0.01f)
				{
					animScript.TryPlayRunning();
				}
				else
				{
					animScript.TryPlayIdle();
				}
			}
		}

		moveDirection.y -= gravity * Time.deltaTime;

		CollisionFlags flags = controller.Move(moveDirection * Time.deltaTime);
		grounded = (flags & CollisionFlags.CollidedBelow) != 0;
		if (grounded && moveDirection.y < 0)
		{
			moveDirection.y = 0;
		}
	}

	/// <summary>
	/// Boosts stack by multiplying: 1.5 twice walks at 2.25 times speed until the reset.
	/// </summary>
	public void IncreaseSpeedMultiplier(float multiplier)
	{
		speedMultiplier *= multiplier;
	}

	public void ResetSpeedMultiplier()
	{
		speedMultiplier = 1.0f;
	}

	public void SetAllowMovement(bool allow)
	{
		allowMovement = allow;
		moveDirection = Vector3.zero;
		grounded = false;
	}
}
