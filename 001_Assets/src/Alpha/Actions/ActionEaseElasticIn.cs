/*
 * Returns t exactly at 0 and 1; between them, a sine with period 0.3 grows as 2^(10(t−1)).
 */
using UnityEngine;

namespace Alpha
{
	public class ActionEaseElasticIn : ActionEase
	{
		public ActionEaseElasticIn(ActionInterval action) : base(action)
		{
		}

		protected override float Ease(float t)
		{
			if (t == 0 || t == 1)
			{
				return t;
			}
			t -= 1;
			return -Mathf.Pow(2, 10 * t) * Mathf.Sin((t - 0.075f) * Mathf.PI * 2 / 0.3f);
		}
	}
}
