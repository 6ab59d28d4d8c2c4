using UnityEngine;

/// <summary>
/// The racer's driving: Vertical is the throttle (negative brakes, then reverses), Horizontal
/// steers while the car moves, and the result is set as its Rigidbody's velocity along its
/// forward, up to topSpeed. A boost multiplies acceleration and top speed for its duration and
/// drives the car forward on its own.
/// </summary>
public class CSharpCarScript : MonoBehaviour
{
	public float topSpeed = 30.0f;
	public float reverseSpeed = 8.0f;
	public float acceleration = 10.0f;
	public float brakeDeceleration = 25.0f;
	public float coastDeceleration = 5.0f;
	public float turnSpeed = 90.0f;

	private float currentSpeed = 0.0f;
	private float boostMultiplier = 1.0f;
	private float boostEndTime = 0.0f;

	void FixedUpdate()
	{
		float throttle = Input.GetAxis("Vertical");
		float steer = Input.GetAxis("Horizontal");

		bool boosting = Time.time < boostEndTime;
		float maxSpeed = topSpeed;
		float accel = acceleration;
		if (boosting)
		{
			maxSpeed *= boostMultiplier;
			accel *= boostMultiplier;
			throttle = 1.0f;
		}

		if (throttle > 0)
		{
			if (currentSpeed < 0)
			{
				currentSpeed = Mathf.Min(currentSpeed + brakeDeceleration * Time.deltaTime, 0);
			}
			else if (currentSpeed < maxSpeed * throttle)
			{
				currentSpeed = Mathf.Min(currentSpeed + accel * throttle * Time.deltaTime, maxSpeed * throttle);
			}
			else
			{
				currentSpeed = Mathf.Max(currentSpeed - coastDeceleration * Time.deltaTime, maxSpeed * throttle);
			}
		}
		else if (throttle < 0)
		{
			if (currentSpeed > 0)
			{
				currentSpeed = Mathf.Max(currentSpeed - brakeDeceleration * Time.deltaTime, 0);
			}
			else
			{
				currentSpeed = Mathf.Max(currentSpeed + accel * throttle * Time.deltaTime, -reverseSpeed);
			}
		}
		else
		{
			currentSpeed = Mathf.MoveTowards(currentSpeed, 0, coastDeceleration * Time.deltaTime);
		}

		// Steering needs motion and turns the other way when reversing; full lock at a fifth of
		// top speed.
		if (steer != 0 && currentSpeed != 0)
		{
			float grip = Mathf.Clamp(currentSpeed / (topSpeed * 0.2f), -1.0f, 1.0f);
			transform.Rotate(0, steer * turnSpeed * grip * Time.deltaTime, 0);
		}

		Vector3 velocity = transform.forward * currentSpeed;
		velocity.y = rigidbody.velocity.y;
		rigidbody.velocity = velocity;
	}

	/// <summary>
	/// Speed in metres per second, whatever the direction.
	/// </summary>
	public float GetCurrentSpeed()
	{
		return rigidbody.velocity.magnitude;
	}

	/// <summary>
	/// Example: force 1.5 for 2 seconds lets a 30 m/s car reach 45 m/s, then it coasts back down
	/// to 30. A boost during a boost takes the new force and the later end.
	/// </summary>
	public void UseBoostItem(float force, float duration)
	{
		boostMultiplier = force;
		boostEndTime = Mathf.Max(boostEndTime, Time.time + duration);
	}

	void OnRespawn()
	{
		currentSpeed = 0.0f;
		boostEndTime = 0.0f;
		rigidbody.velocity = Vector3.zero;
	}
}
