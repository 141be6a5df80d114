/*
 * Start lets the base record the current position, then sets delta to the target minus it: from
 * (1,0,0) to (4,2,0) gives (3,2,0).
 */
using UnityEngine;

namespace Alpha
{
	public class ActionPositionTo : ActionPositionBy
	{
		private readonly Vector3 _to;

		public ActionPositionTo(Vector3 position, float duration) : base(Vector3.zero, duration)
		{
			_to = position;
		}

		public ActionPositionTo(float x, float y, float z, float duration) : this(new Vector3(x, y, z), duration)
		{
		}

		public override void Start(IActionTarget target)
		{
			base.Start(target);
			_delta = _to - target.Position;
		}
	}
}
