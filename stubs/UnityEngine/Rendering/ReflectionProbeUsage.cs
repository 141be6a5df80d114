// Stands in for UnityEngine.Rendering.ReflectionProbeUsage (plain stand-in, engine).
namespace UnityEngine.Rendering
{
	public enum ReflectionProbeUsage
	{
		Off
	}
}
