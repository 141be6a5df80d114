// Stands in for UnityEngine.MeshRenderer: a mesh renderer that draws nothing (plain stand-in, engine).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
