/*
 * Sets scale to the Start scale plus the same delta on all three axes times progress, e.g. scale 1
 * with delta 0.5 at t=0.5 giving 1.25.
 */
using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Adds to the scale.
	/// </summary>
	public class ActionScaleBy : ActionInterval
	{
		protected Vector3 _delta;
		private Vector3 _from;

		public ActionScaleBy(float delta, float duration, Axes axes = Axes.All) : base(duration)
		{
			_delta = new Vector3(delta, delta, delta);
		}

		public override void Start(IActionTarget target)
		{
			base.Start(target);
			_from = target.Scale;
		}

		public override void Update(float t)
		{
			Target.Scale = _from + _delta * t;
		}
	}
}
