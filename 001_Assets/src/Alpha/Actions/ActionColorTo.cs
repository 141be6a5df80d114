/*
 * Lerps the target's colour from its value at Start toward the given colour; for example, t=0.5
 * gives the midpoint.
 */
using UnityEngine;

namespace Alpha
{
	public class ActionColorTo : ActionInterval
	{
		private readonly Color _to;
		private Color _from;

		public ActionColorTo(Color color, float duration) : base(duration)
		{
			_to = color;
		}

		public override void Start(IActionTarget target)
		{
			base.Start(target);
			_from = target.Color;
		}

		public override void Update(float t)
		{
			Target.Color = Color.Lerp(_from, _to, t);
		}
	}
}
