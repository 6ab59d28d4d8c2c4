using UnityEngine;

//We can't interpolate or syncronize the position of the randomly spawning plenty since client 1's random spawn (spawn point 1) 
//wont be the same sa client 2's random spawn (spawn point 1) since they will both spawn in randomly. 
//They will spawn in randomly within 1.5-2.5 units of these points however, so they can close enough that this doesn't matter. 
[RequireComponent(typeof(NetworkView))]
public class Network_PosSync : MonoBehaviour 
{
	
	//Int for the timestamp count in BufferedState array (numbers 0-19?)
	private int m_TimestampCount;
	
	/// <summary>
	/// We store twenty states with "playback" information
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
	
	void OnSerializeNetworkView (BitStream stream, NetworkMessageInfo info)
	{

		//Essentially don't write or read if the start dialog isn't finished.
		if(!NetworkMainGameStart.isAllPlayersReady)
			return;

		if (stream.isWriting)
		{
			//Position and rotation are sent to a buffer, these values are then taken from this position
						
			Vector3 pos = transform.position;
			//Serialize position and rotation of player
			stream.Serialize(ref pos);
			//End of writing
		}
		else
		{
			//Vector3s are positions and velocity of client's player
			Vector3 pos = Vector3.zero;			
			//Serialize position and rotation of player
			stream.Serialize(ref pos);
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
			m_BufferedState[0] = state;
			m_TimestampCount = Mathf.Min(m_TimestampCount + 1, m_BufferedState.Length);
			
			
			// Check if states are in order, if it is inconsistent you could reshuffel or
			// drop the out-of-order state. Nice to see how often it happens.
			for (int i = 0; i < m_TimestampCount-1; i++)
			{
				if (m_BufferedState[i].timestamp < m_BufferedState[i+1].timestamp)
					Debug.Log("State inconsistent");
			}
			
			//End of reading
		}
	}
	
	void Update()
	{
		//Essentially don't write or read if the start dialog isn't finished.
		if(!NetworkMainGameStart.isAllPlayersReady)
			return;
		
		// This is the target playback time of the rigidbody
		// if we are "interpolating", our interpolation time is the network time back by our interpolation delay
		double interpolationTime = Network.time - m_InterpolationBackTime;
		
		// Use interpolation
		// Check if latest state exceeds interpolation time, if this is the case then
		// it is too old and extrapolation should be used
		//If our current stamp position is (numbered) smaller than the interpolation time (aka is farther in the future), then we should interpolate
		if (m_BufferedState[0].timestamp > interpolationTime)
		{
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
					float t = 0.0F;
					// As the time difference gets closer to 100 ms (t gets closer to 1) in our buffer
					// this code will make the object move more and more toward the unbuffered target position
					if (length > 0.0001)
						t = (float)((interpolationTime - rhs.timestamp) / length);
					// if t=0 => lhs is used directly => if t=1 => rhs is used directly
					transform.localPosition = Vector3.Lerp(rhs.pos, lhs.pos, t);
					return;
				}
			}
		}
		else
		{	// Use extrapolation (this portion of code is not used for sync position)
			State latest = m_BufferedState[0];
			
			// We don't know if it's the x or y, it's a float We need time of extrapolation
			float extrapolationTime = (float)(interpolationTime - latest.timestamp);
			// Don't extrapolate for more than extrapolation limit, in other words, if the time of extrapolation is still less than the limit...
			if (extrapolationTime < m_ExtrapolationLimit)
			{
				//Essentially all we are doing below is setting all of the rigid body's Transform (position, rotation) and velocity in the real world to our buffered states
				transform.position = latest.pos ;
			}
		}
	}
	
	internal struct State
	{
		internal double timestamp;
		internal Vector3 pos;
	}
}
