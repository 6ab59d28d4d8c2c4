// Stand-in for the game engine (UnityEngine): Debug, logging to the stepped peer's log; not the engine's code.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Peer.LogCurrent(message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message)
		{
			Peer.LogCurrent("error: " + message);
		}
	}
}
