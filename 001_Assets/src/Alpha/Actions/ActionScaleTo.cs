/*
 * Start replaces the zero delta with the target scale minus the current one, e.g. from (2,2,1) to
 * 1 giving (−1,−1,0); the two-value constructor keeps z at 1.
 */
using UnityEngine;

namespace Alpha
{
	public class ActionScaleTo : ActionScaleBy
	{
		private readonly Vector3 _to;

		public ActionScaleTo(Vector3 scale, float duration, Axes axes) : base(0, duration, axes)
		{
			_to = scale;
		}

		public ActionScaleTo(float scale, float duration, Axes axes = Axes.All) : this(new Vector3(scale, scale, scale), duration, axes)
		{
		}

		public ActionScaleTo(float scaleX, float scaleY, float duration, Axes axes) : this(new Vector3(scaleX, scaleY, 1), duration, axes)
		{
		}

		public override void Start(IActionTarget target)
		{
			base.Start(target);
			_delta = _to - target.Scale;
		}
	}
}
