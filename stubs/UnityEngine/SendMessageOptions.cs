// Stands in for UnityEngine.SendMessageOptions (plain stand-in, engine).
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
