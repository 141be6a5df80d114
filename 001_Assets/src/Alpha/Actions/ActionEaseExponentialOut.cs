/*
 * Maps progress to 1−2^(−10t); t=1 is forced to 1 instead of about 0.999.
 */
using UnityEngine;

namespace Alpha
{
	public class ActionEaseExponentialOut : ActionEase
	{
		public ActionEaseExponentialOut(ActionInterval action) : base(action)
		{
		}

		protected override float Ease(float t)
		{
			return t == 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
		}
	}
}
