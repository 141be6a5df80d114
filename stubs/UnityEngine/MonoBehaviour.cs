// Stands in for UnityEngine.MonoBehaviour: coroutines (plain stand-in, engine).
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Starting a coroutine registers it with Engine and runs it to its first yield; stopping one
	/// only flags it done.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool _started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			Engine.Coroutines.Add(co);
			Engine.Step(co, false);
			return co;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.Done = true;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in Engine.Coroutines.Where(c => c.Owner == this && c.Routine == routine))
				co.Done = true;
		}
	}
}
