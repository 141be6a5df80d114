using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Moves to a random point within (rangeX, rangeY) of a centre.
	/// </summary>
	public class ActionPositionRandom : ActionPositionBy
	{
		private readonly Vector3 _center;
		private readonly float _rangeX;
		private readonly float _rangeY;

		public ActionPositionRandom(Vector3 center, float rangeX, float rangeY, float duration) : base(Vector3.zero, duration)
		{
			_center = center;
			_rangeX = rangeX;
			_rangeY = rangeY;
		}

		public override void Start(IActionTarget target)
		{
			base.Start(target);
			_delta = _center + new Vector3(Random.Range(-_rangeX, _rangeX), Random.Range(-_rangeY, _rangeY), 0) - target.Position;
		}
	}
}
