/*
 * Fades only alpha from its value at Start to the given opacity; the RGB channels are read fresh
 * each step, so they stay as they are.
 */
using UnityEngine;

namespace Alpha
{
	public class ActionOpacityTo : ActionInterval
	{
		private readonly float _to;
		private float _from;

		public ActionOpacityTo(float opacity, float duration) : base(duration)
		{
			_to = opacity;
		}

		public override void Start(IActionTarget target)
		{
			base.Start(target);
			_from = target.Color.a;
		}

		public override void Update(float t)
		{
			var color = Target.Color;
			color.a = Mathf.Lerp(_from, _to, t);
			Target.Color = color;
		}
	}
}
