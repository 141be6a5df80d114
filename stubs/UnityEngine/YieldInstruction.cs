// Stands in for UnityEngine.YieldInstruction (plain stand-in, engine).
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
