using UnityEngine;
/// <summary>
/// Keeps a remote object's rotation a fixed delay behind network time, blending between the two
/// buffered states around that moment.
/// </summary>
public class Network_RotateSync : MonoBehaviour 
{
	
	/// <summary>
	/// Seconds of delay; with 0.1, playback at network time 10.0 shows the rotation stamped 9.9.
	/// </summary>
	public double m_InterpolationBackTime = 0.1;
	public double m_ExtrapolationLimit = 0.5;
 
	internal struct State
 {
		internal double timestamp;
		internal Quaternion rot;
			
	}
	
	
	// We store twenty states with "playback" information
   State[] m_BufferedState = new State[20];
// Keep track of what slots are used 
	int m_TimestampCount;
	
	public bool stateChanging; 
	
	/// <summary>
	/// Both the sender and the receivers skip serialization until all players are ready, so no
	/// states are buffered before the game starts.
	/// </summary>
	void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
  {
		//return if the game hasn't started yet
		if (!NetworkMainGameStart.isAllPlayersReady) 
		{
			return;
		}		

if (stream.isWriting) 
		{
			Quaternion tempRot = transform.rotation;
			
			// Send data to server or to all clients
			stream.Serialize(ref tempRot);
		} 
		else
		{
			Quaternion receivedRot = Quaternion.identity;
			
			stream.Serialize(ref receivedRot);
		
			// Shift from the end toward the front so each slot is read before it is overwritten;
			// the oldest state in slot 19 is dropped.
			for (int i = m_BufferedState.Length - 1; i >= 1; i--)
			{
				m_BufferedState[i] = m_BufferedState[i - 1];
			}
			// Save currect received state as 0 in the buffer, safe to overwrite after shifting
			
			State state;
			state.timestamp = info.timestamp;
			state.rot = receivedRot;
			
			m_BufferedState[0] = state;
			
			// Increment state count but never exceed buffer size
			m_TimestampCount = Mathf.Min(m_TimestampCount + 1, m_BufferedState.Length);
			
			// Check integrity, lowest numbered state in the buffer is newest and so on
			for (int i = 0; i < m_TimestampCount - 1; i++)
			{
				// Packets that arrive out of order break the newest-first ordering; this is only
				// logged and the buffer is left as is.
				if (m_BufferedState[i].timestamp < m_BufferedState[i + 1].timestamp)
				{
			    	Debug.Log("State inconsistent");
				}
			}
	    }
		
 }
	
void Update()
{
	
		//return if the game hasn't started yet
		if (!NetworkMainGameStart.isAllPlayersReady) 
		{
			return;
		}		
	
	// This is the time in the past which we have to use for interpolation (current time - interpolation backtime)
   double interpolationTime = Network.time - m_InterpolationBackTime;
   
   // Check if latest state exceeds interpolation time, if this is the case then
   // it is too old and extrapolation should be used
   			
	if (m_BufferedState[0].timestamp > interpolationTime)
	{
		// The buffer is scanned from newest to oldest, and the first state no newer than the
		// playback time becomes the older end of the blend.
		for (int i = 0; i < m_TimestampCount; i++)
		{
			// Find the state which matches the interpolation time (time-0.1) or use last state
			if (m_BufferedState[i].timestamp <= interpolationTime || i == m_TimestampCount - 1)
			{
				// The state one slot newer (<100ms) than the best playback state
				State rhs = m_BufferedState[Mathf.Max(i - 1, 0)];
				// The state one slot older (>100ms) than the best playback state
				State lhs = m_BufferedState[i];
				
				// Use the time between the two slots to determine if interpolation is necessary
				double length = rhs.timestamp - lhs.timestamp;
				// Example: lhs at 9.85, rhs at 9.95, playback at 9.90 gives t = 0.05 / 0.1 = 0.5.
				// When lhs and rhs share a slot, length is 0 and t stays 0.
				float t = 0.0F;		// As the time difference gets closer to 100 ms t gets closer to 1 in
									// which case rhs is only used
				// if t=0 => lhs is used directly
				if (length > 0.0001)
					t = (float)((interpolationTime - lhs.timestamp) / length);
				
				// Interpolate
				transform.rotation = Quaternion.Slerp(lhs.rot, rhs.rot, t);
				
				return;
			}
		} 
	}
	else
	{
		// Use extrapolation
		State latest = m_BufferedState[0];
		
		// If the newest state is 0.5 s or more behind the playback time, the rotation is left
		// unchanged rather than snapped to the last received value.
		float extrapolationLength = (float)(interpolationTime - latest.timestamp);
		// Don't extrapolate for more than 500 ms, you would need to do that carefully
		if (extrapolationLength < m_ExtrapolationLimit)
		{
		transform.rotation = latest.rot;

		}
    }
	}
}
