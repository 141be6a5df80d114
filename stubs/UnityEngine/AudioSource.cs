// Stands in for UnityEngine.AudioSource: holds what is set and whether it plays; no sound (plain stand-in, engine).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void PlayDelayed(float delay)
		{
			Play();
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
