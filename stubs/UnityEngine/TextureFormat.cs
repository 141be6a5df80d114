// Stands in for UnityEngine.TextureFormat (plain stand-in, engine).
namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3
	}
}
