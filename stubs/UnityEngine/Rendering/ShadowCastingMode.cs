// Stands in for UnityEngine.Rendering.ShadowCastingMode (plain stand-in, engine).
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off
	}
}
