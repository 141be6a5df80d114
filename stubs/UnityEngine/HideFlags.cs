// Stands in for UnityEngine.HideFlags (plain stand-in, engine).
namespace UnityEngine
{
	public enum HideFlags
	{
		HideInHierarchy = 1
	}
}
