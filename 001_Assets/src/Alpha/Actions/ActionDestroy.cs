/*
 * Zero-duration action whose Update destroys the given game object, which need not be the target.
 */
using UnityEngine;

namespace Alpha
{
	public class ActionDestroy : ActionFiniteTime
	{
		private readonly GameObject _gameObject;

		public ActionDestroy(GameObject gameObject) : base(0)
		{
			_gameObject = gameObject;
		}

		public override void Update(float t)
		{
			Object.Destroy(_gameObject);
		}
	}
}
