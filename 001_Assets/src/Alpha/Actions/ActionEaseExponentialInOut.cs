/*
 * Each half is an exponential curve; both give 0.5 at t=0.5, and t=0 and t=1 are returned exactly.
 */
using UnityEngine;

namespace Alpha
{
	public class ActionEaseExponentialInOut : ActionEase
	{
		public ActionEaseExponentialInOut(ActionInterval action) : base(action)
		{
		}

		protected override float Ease(float t)
		{
			if (t == 0 || t == 1)
			{
				return t;
			}
			return t < 0.5f ? 0.5f * Mathf.Pow(2, 10 * (2 * t - 1)) : 0.5f * (2 - Mathf.Pow(2, -10 * (2 * t - 1)));
		}
	}
}
