// Stands in for UnityEngine.AsyncOperation: something a coroutine can wait for (plain stand-in, engine).
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; internal set; }
	}
}
