/*
 * Maps progress to 1−cos(πt/2), slow at first, going from 0 to 1.
 */
using UnityEngine;

namespace Alpha
{
	public class ActionEaseSinIn : ActionEase
	{
		public ActionEaseSinIn(ActionInterval action) : base(action)
		{
		}

		protected override float Ease(float t)
		{
			return 1 - Mathf.Cos(t * Mathf.PI * 0.5f);
		}
	}
}
