// Stands in for UnityEngine.AudioClip: a blank sound clip (plain stand-in, engine).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}
}
