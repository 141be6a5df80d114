// Stands in for UnityEngine.Font: a blank font (plain stand-in, engine).
namespace UnityEngine
{
	public class Font : Object
	{
	}
}
