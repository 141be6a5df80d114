/*
 * Maps progress to 2^(10(t−1)); t=0 is forced to 0, since the formula would give about 0.001.
 */
using UnityEngine;

namespace Alpha
{
	public class ActionEaseExponentialIn : ActionEase
	{
		public ActionEaseExponentialIn(ActionInterval action) : base(action)
		{
		}

		protected override float Ease(float t)
		{
			return t == 0 ? 0 : Mathf.Pow(2, 10 * (t - 1));
		}
	}
}
