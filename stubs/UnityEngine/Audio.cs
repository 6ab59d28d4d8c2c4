// Stand-in for the game engine (UnityEngine): audio clips and sources; playing a sound writes "sound NAME" to the peer's log; not the engine's code.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			LogSound(clip);
		}

		static void LogSound(AudioClip clip)
		{
			if (clip != null && Peer.Current != null)
			{
				Peer.Current.Log("sound " + clip.name);
			}
		}
	}
}
