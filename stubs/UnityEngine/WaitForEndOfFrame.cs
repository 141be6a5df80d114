// Stands in for UnityEngine.WaitForEndOfFrame (plain stand-in, engine).
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
