/*
 * Sets position to the Start position plus delta times progress, e.g. from (0,0,0) with delta
 * (2,0,0) at t=0.5 giving (1,0,0).
 */
using UnityEngine;

namespace Alpha
{
	public class ActionPositionBy : ActionInterval
	{
		/// <summary>
		/// Protected so subclasses can replace the offset in their Start.
		/// </summary>
		protected Vector3 _delta;
		private Vector3 _from;

		public ActionPositionBy(Vector3 delta, float duration) : base(duration)
		{
			_delta = delta;
		}

		public ActionPositionBy(float dx, float dy, float dz, float duration) : this(new Vector3(dx, dy, dz), duration)
		{
		}

		public override void Start(IActionTarget target)
		{
			base.Start(target);
			_from = target.Position;
		}

		public override void Update(float t)
		{
			Target.Position = _from + _delta * t;
		}
	}
}
