// Stands in for Hive.TryExecuteCoroutine: runs an inner coroutine, logging and ending on its exception; a null one ends at once (small working replacement).
using System;
using System.Collections;
using UnityEngine;

namespace Hive
{
	public class TryExecuteCoroutine : IEnumerator
	{
		private readonly IEnumerator _inner;

		public TryExecuteCoroutine(IEnumerator inner)
		{
			_inner = inner;
		}

		public object Current { get { return _inner.Current; } }

		public bool MoveNext()
		{
			try
			{
				return _inner != null && _inner.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return false;
			}
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}
	}
}
