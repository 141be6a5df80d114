// Stands in for UnityEngine.SpriteMask: a sprite mask (plain stand-in, engine).
namespace UnityEngine
{
	public class SpriteMask : Renderer
	{
	}
}
