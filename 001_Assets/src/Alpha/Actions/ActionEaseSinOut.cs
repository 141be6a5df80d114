/*
 * Maps progress to sin(πt/2), fast at first and slowing into 1.
 */
using UnityEngine;

namespace Alpha
{
	public class ActionEaseSinOut : ActionEase
	{
		public ActionEaseSinOut(ActionInterval action) : base(action)
		{
		}

		protected override float Ease(float t)
		{
			return Mathf.Sin(t * Mathf.PI * 0.5f);
		}
	}
}
