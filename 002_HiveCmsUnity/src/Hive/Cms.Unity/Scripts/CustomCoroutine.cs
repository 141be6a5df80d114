/*
 * Enumerator that calls Run lazily on the first MoveNext; Reset discards it, so the next MoveNext
 * starts Run again. Read Current only after MoveNext.
 */
using System.Collections;

namespace Hive {
	public abstract class CustomCoroutine : IEnumerator {
		private IEnumerator _enum;

		protected abstract IEnumerator Run();

		public object Current {
			get { return _enum.Current; }
		}

		public bool MoveNext() {
			if (_enum == null) {
				_enum = Run();
			}

			return _enum.MoveNext();
		}

		public virtual void Reset() {
			_enum = null;
		}
	}
}
