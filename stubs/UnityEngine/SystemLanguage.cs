// Stands in for UnityEngine.SystemLanguage (plain stand-in, engine).
namespace UnityEngine
{
	public enum SystemLanguage
	{
		English = 10,
		Russian = 30
	}
}
