// Stand-in for the game engine (UnityEngine): audio clips and sources; playing a sound writes "sound NAME" to the peer's log; not the engine's code.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake = true;
		public bool mute;
		bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			if (clip != null)
			{
				playing = true;
				LogSound(clip);
			}
		}

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			LogSound(clip);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			LogSound(clip);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			LogSound(clip);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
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
