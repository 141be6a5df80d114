/*
 * Returns t exactly at 0 and 1; between them, a sine with the given period, shrinking as 2^(−10t),
 * settles around 1.
 */
using UnityEngine;

namespace Alpha
{
	public class ActionEaseElasticOut : ActionEase
	{
		private readonly float _period;

		public ActionEaseElasticOut(ActionInterval action, float period = 0.3f) : base(action)
		{
			_period = period;
		}

		protected override float Ease(float t)
		{
			if (t == 0 || t == 1)
			{
				return t;
			}
			return Mathf.Pow(2, -10 * t) * Mathf.Sin((t - _period / 4) * Mathf.PI * 2 / _period) + 1;
		}
	}
}
