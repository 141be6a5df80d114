/*
 * Sets Euler angles to the angles at Start plus delta times progress, e.g. from 30 with delta 90
 * at t=0.5 giving 75.
 */
using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Turns by Euler angles.
	/// </summary>
	public class ActionRotateBy : ActionInterval
	{
		/// <summary>
		/// Protected so ActionRotateTo can replace it in Start.
		/// </summary>
		protected Vector3 _delta;
		private Vector3 _from;

		public ActionRotateBy(Vector3 delta, float duration) : base(duration)
		{
			_delta = delta;
		}

		public override void Start(IActionTarget target)
		{
			base.Start(target);
			_from = target.Rotation;
		}

		public override void Update(float t)
		{
			Target.Rotation = _from + _delta * t;
		}
	}
}
