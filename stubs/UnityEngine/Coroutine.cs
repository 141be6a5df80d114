// Stands in for UnityEngine.Coroutine: a running coroutine with its stack of enumerators (plain stand-in, engine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly IEnumerator Routine;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal bool Done, EndOfFrame, Late;
		internal object Wait;
		internal float WakeAt;
		internal int Frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			Routine = routine;
			Stack.Push(routine);
		}
	}
}
