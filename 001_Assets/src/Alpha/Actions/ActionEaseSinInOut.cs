/*
 * Maps progress to (1−cos(πt))/2, slow at both ends and 0.5 at t=0.5.
 */
using UnityEngine;

namespace Alpha
{
	public class ActionEaseSinInOut : ActionEase
	{
		public ActionEaseSinInOut(ActionInterval action) : base(action)
		{
		}

		protected override float Ease(float t)
		{
			return 0.5f * (1 - Mathf.Cos(t * Mathf.PI));
		}
	}
}
