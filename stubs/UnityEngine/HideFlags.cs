// Stands in for UnityEngine.HideFlags (plain stand-in, engine).
namespace UnityEngine
{
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1
	}
}
