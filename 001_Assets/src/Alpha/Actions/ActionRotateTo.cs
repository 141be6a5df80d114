/*
 * Start replaces the zero delta with each axis's shortest signed turn toward the target angles.
 */
using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Turns to Euler angles the short way.
	/// </summary>
	public class ActionRotateTo : ActionRotateBy
	{
		private readonly Vector3 _to;

		public ActionRotateTo(Vector3 rotation, float duration) : base(Vector3.zero, duration)
		{
			_to = rotation;
		}

		public override void Start(IActionTarget target)
		{
			base.Start(target);
			var from = target.Rotation;
			_delta = new Vector3(Turn(from.x, _to.x), Turn(from.y, _to.y), Turn(from.z, _to.z));
		}

		/// <summary>
		/// C# % keeps the sign of the dividend, so the result lies in (−360, 360) before it is
		/// wrapped into [−180, 180]; for example, 350 to 10 gives −340, which becomes +20.
		/// </summary>
		private static float Turn(float from, float to)
		{
			float d = (to - from) % 360;
			return d > 180 ? d - 360 : (d < -180 ? d + 360 : d);
		}
	}
}
