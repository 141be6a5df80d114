// Stands in for UnityEngine.SpriteMeshType (plain stand-in, engine).
namespace UnityEngine
{
	public enum SpriteMeshType
	{
		FullRect
	}
}
