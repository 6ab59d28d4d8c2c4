using UnityEngine;

public class Network_FPSRigidbody : MonoBehaviour
{
	//Int for the timestamp count in BufferedState array (numbers 0-19?)
	private int m_TimestampCount;
		
	/// <summary>
	/// Check to enable if the player using this script is on an elevator
	/// </summary>
	public bool onElevator;
	public float velocity;
	
	public Transform associatedElevator;
	public ElevatorTriggerScript elevatorTriggerScript;
	public float currentPosY;
	public float currentElevatorPosY;
	public float changeInY;
	//Variable used to determine if the script is currently using extrapolation
	public bool extrapolation;
	public bool forcingElevatorHeight; //use with particles for now
	/// <summary>
	///  We store twenty states with "playback" information
	/// </summary>
	/// <remarks>We cannot store more states than this, because the whole bitfield in OnSerializeNetworkView is 64bit, and estimating
	///			We can encode a state of 20 time stamps in only 505 bits (see OnSerializeNetworkView.)
	///			[SEND_DELTA = 8bit; SEND_POS(10,10,10 * 16bit)=48bit; SEND_BC_BIT=1bit; SEND_JOY_X=2bit; SEND_JOY_y=2bit; SEND_JUMP=1bit;] = 92bit per snapshot.
	///			92 bit per snapshot * 20 snapshots in buffer = 60 bytes worst case *less if some params haven't changed)
	///	</remarks>
	private State[] m_BufferedState = new State[20];
	
	/// <summary>
	/// The interpolation back time. This is how much delay there should be when
	/// buffering states. So we may only interpolate between past states and never extrapolating.	
	/// The extrapolation graph has to be taken into account when BackTime is altered.
	/// </summary>
	public double m_InterpolationBackTime = 0.100;
	
	/// <summary>
	/// The extrapolation limit in seconds. Currently, a constant extrapolation limit is used!
	/// </summary>
	public double m_ExtrapolationLimit = 0.500;
	
	//Sets the script for if it should be updating its values frequently
	//Used in the character refactoring code
	public bool update = true;

	public float velocityLimit = 0.5f;
	
	void OnSerializeNetworkView (BitStream stream, NetworkMessageInfo info)
	{

		//Essentially don't write or read if the start dialog isn't finished.
		if(!NetworkMainGameStart.isAllPlayersReady)
			return;

		
		if (stream.isWriting)
		{
			//Position and rotation are sent to a buffer, these values are then taken from this position
						
			Vector3 pos = transform.position;
			Quaternion rot = transform.rotation;
			
			//Serialize position and rotation of player
			stream.Serialize(ref pos);
			stream.Serialize(ref rot);
			
			//End of writing
		}
		else
		{
			//Vector3s are positions and velocity of client's player
			Vector3 pos = Vector3.zero;
			// Only position and rotation are sent; velocity and angular velocity stay zero, so
			// extrapolation holds the last position and rotation.
			Vector3 velocity = Vector3.zero;
			
			//Quaternions are the rotation and angular velocity of client's player
			Quaternion rot = Quaternion.identity;
			Vector3 angularVelocity = Vector3.zero;
			
			//Serialize position and rotation of player
			stream.Serialize(ref pos);
			stream.Serialize(ref rot);
			
			//Update the "playback" positions given by the person who wrote and sent over the network the values
			//At the very end of the array, getting rid of the oldest values (#19, to #0) and putting them into the newest positions
			for (int i = m_BufferedState.Length-1; i >= 1; i--)
			{
				m_BufferedState[i] = m_BufferedState[i-1];
			}
			
			
			
			//Store current state of player in "playback" information
			State state;
			state.timestamp = info.timestamp;
			state.pos = pos;
			state.velocity = velocity;
			state.rot = rot;
			state.angularVelocity = angularVelocity;
			m_BufferedState[0] = state;
			// Counts valid slots, capped at the buffer size.
			m_TimestampCount = Mathf.Min(m_TimestampCount + 1, m_BufferedState.Length);
			
			
			// Check if states are in order, if it is inconsistent you could reshuffel or
			// drop the out-of-order state. Nice to see how often it happens.
			for (int i = 0; i < m_TimestampCount-1; i++)
			{
				// Newer slots must have larger timestamps; out-of-order packets are only logged,
				// not reordered.
				if (m_BufferedState[i].timestamp < m_BufferedState[i+1].timestamp)
					Debug.Log("State inconsistent");
			}
			
			//End of reading
		}
	}
	
	void FixedUpdate()
	{
		//Essentially don't write or read if the start dialog isn't finished.
		if(!NetworkMainGameStart.isAllPlayersReady)
			return;
		
		//Set forcing elevtor height off by default.s
		forcingElevatorHeight = false;
				
		// This is the target playback time of the rigidbody
		// if we are "interpolating", our interpolation time is the network time back by our interpolation delay
		if(update)
		{	
			// Displays the remote object 100 ms late by default so there are usually two received
			// states around the time shown.
			double interpolationTime = Network.time - m_InterpolationBackTime;

			// Use interpolation
			// Check if latest state exceeds interpolation time, if this is the case then
			// it is too old and extrapolation should be used
			//If our current stamp position is (numbered) smaller than the interpolation time (aka is farther in the future), then we should interpolate
			if (m_BufferedState[0].timestamp > interpolationTime)
			{
				//Make extrapolation false by default since this section is for interpolation
				extrapolation = false;
				
				//For the total amount of timestamps...
				for (int i=0;i<m_TimestampCount;i++)
				{
					// Find the state which matches the interpolation time (time+0.1) or use last state
					// for example, if we are on the timestamp position number 5 and the interpolation time is smaller (happened before) or we are on the last state...
					if (m_BufferedState[i].timestamp <= interpolationTime || i == m_TimestampCount-1)
					{
						// The state one slot newer (<100ms) than the best playback state, in other words from 0ms time to 100 ms time which is where we should be going from our current state

						State lhs = m_BufferedState[Mathf.Max(i-1,0)];

						//The timestamp we are working on interpolating towards
						State rhs = m_BufferedState[i];
						

						// Use the time between the two slots to determine if interpolation is necessary, aka finding time difference
						double length = lhs.timestamp - rhs.timestamp;
						// A gap of 0.1 ms or less is treated as equal times and the older state is
						// used. Example: rhs at 10.00, lhs at 10.05, playback at 10.02 gives t =
						// 0.4.
						float t = 0.0F;
						// As the time difference gets closer to 100 ms (t gets closer to 1) in our buffer
						// this code will make the object move more and more toward the unbuffered target position
						if (length > 0.0001)
							t = (float)((interpolationTime - rhs.timestamp) / length);
						// if t=0 => lhs is used directly => if t=1 => rhs is used directly
						
						//If we are currently on an elevator, we need to adjust and use the elevator's lerp position values, not the player's values.
						if(onElevator)
						{
							//currentY is the original Y position before updating the position
							currentPosY = transform.position.y;
							//this currentPosY will be odd though if we are jumping, which is intended sort of
							if(associatedElevator)
								currentElevatorPosY = associatedElevator.position.y;

							// changeInY is recorded for the inspector; the lerp below does not use
							// it.
							changeInY = lhs.pos.y - rhs.pos.y;

							if(elevatorTriggerScript && associatedElevator)
							{
								//Change the Y position to reflect the elevator's height
		
								lhs.pos.y = currentElevatorPosY + elevatorTriggerScript.platformHeight;
								// Both ends take the elevator platform height, so only x and z are
								// interpolated and the player rides the elevator.
								rhs.pos.y = currentElevatorPosY + elevatorTriggerScript.platformHeight;
					
								forcingElevatorHeight = true;
							}
							//run a lerp evaluated near the top again
							transform.localPosition = Vector3.Lerp(rhs.pos, lhs.pos, t);
							
							//set rotation
							transform.localRotation = Quaternion.Slerp(rhs.rot, lhs.rot, t);
						}
						
						else
						{
						//interpolate between the values and the position
						transform.localPosition = Vector3.Lerp(rhs.pos, lhs.pos, t);
						transform.localRotation = Quaternion.Slerp(rhs.rot, lhs.rot, t);		
						}
						// Once one state pair is applied, the rest of this step is skipped.
						return;
					}
				}
			}
			
			/**
			//only comes to this point if we are extrapolating
			**/
			else
			{
				//Make extrapolation true since this section is for extrapolation
				extrapolation = true;
				
				//We don't know if it's the x or y, it's a float We need time of extrapolation
				float timeOfExtrapolation = (float)(interpolationTime - m_BufferedState[0].timestamp);
				//...Fairly optimized float stuff
				if (timeOfExtrapolation < m_ExtrapolationLimit)
				{
					// Angle in degrees from the angular velocity over the elapsed time; zero
					// because angular velocity is never sent.
					float axis = timeOfExtrapolation * m_BufferedState[0].angularVelocity.magnitude * Mathf.Rad2Deg;
					Quaternion rotation = Quaternion.AngleAxis(axis, m_BufferedState[0].angularVelocity);
					Vector3 extrapolatedPos = m_BufferedState[0].pos + m_BufferedState[0].velocity * timeOfExtrapolation;
					
					if(onElevator)
					{
						if(associatedElevator)
							currentElevatorPosY = associatedElevator.position.y;
						
						if(elevatorTriggerScript && associatedElevator)
						{
							extrapolatedPos.y = currentElevatorPosY + elevatorTriggerScript.platformHeight;
						}
}					
					transform.position = extrapolatedPos;

					transform.rotation = rotation * m_BufferedState[0].rot;
					velocity = m_BufferedState[0].velocity.y;
				}
			}
			//end of update check
		}
	}
	
	internal struct State
	{
		internal double timestamp;
		internal Vector3 pos;
		internal Vector3 velocity;
		internal Quaternion rot;
		internal Vector3 angularVelocity;
	}
}
