// Stands in for UnityEngine.Audio.AudioMixerSnapshot: a mixer snapshot; no sound (plain stand-in, engine).
namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		public void TransitionTo(float timeToReach)
		{
		}
	}
}
