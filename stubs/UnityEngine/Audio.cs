// Stands in for the Unity engine: audio, which holds values and plays nothing.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Blank: no sound in it.</summary>
		public float length { get { return 0f; } }
	}

	public class AudioBehaviour : Behaviour
	{
	}

	public class AudioSource : AudioBehaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1f;
		public float volume = 1f;
		[System.NonSerialized] bool playing;

		/// <summary>Follows Play/Stop/Pause.</summary>
		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
	}
}
