/*
 * Maps progress to t²(2.70158t−1.70158), which dips below 0 before reaching 1 at t=1.
 */
namespace Alpha
{
	public class ActionEaseBackIn : ActionEase
	{
		public ActionEaseBackIn(ActionInterval action) : base(action)
		{
		}

		protected override float Ease(float t)
		{
			return t * t * (2.70158f * t - 1.70158f);
		}
	}
}
