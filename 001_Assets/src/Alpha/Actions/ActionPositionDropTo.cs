using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Moves to a position along an arc: height is the bulge as a share of the distance, up or down.
	/// </summary>
	public class ActionPositionDropTo : ActionPositionTo
	{
		private readonly float _height;
		private readonly bool _up;

		public ActionPositionDropTo(Vector3 position, float duration, float height, bool up) : base(position, duration)
		{
			_height = height;
			_up = up;
		}

		public override void Update(float t)
		{
			base.Update(t);
			Target.Position += new Vector3(0, (_up ? 1 : -1) * _height * _delta.magnitude * t * (1 - t), 0);
		}
	}
}
