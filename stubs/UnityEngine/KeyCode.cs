// Stands in for UnityEngine.KeyCode (plain stand-in, engine).
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}
}
