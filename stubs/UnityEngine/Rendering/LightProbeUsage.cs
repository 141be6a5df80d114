// Stands in for UnityEngine.Rendering.LightProbeUsage (plain stand-in, engine).
namespace UnityEngine.Rendering
{
	public enum LightProbeUsage
	{
		Off
	}
}
