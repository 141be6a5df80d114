/*
 * Maps progress to (t−1)²((rate+1)(t−1)+rate)+1: 0 at t=0, 1 at t=1, and about 1.0877 at t=0.5.
 */
namespace Alpha
{
	public class ActionEaseBackOut : ActionEase
	{
		private readonly float _rate;

		public ActionEaseBackOut(ActionInterval action, float rate = 1.70158f) : base(action)
		{
			_rate = rate;
		}

		protected override float Ease(float t)
		{
			t -= 1;
			return t * t * ((_rate + 1) * t + _rate) + 1;
		}
	}
}
