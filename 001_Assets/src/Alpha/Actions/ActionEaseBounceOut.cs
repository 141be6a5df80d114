/*
 * Four parabolas split at 1/2.75, 2/2.75 and 2.5/2.75; later pieces bottom at 0.75, 0.9375 and
 * 0.984375, and the last ends exactly at 1.
 */
namespace Alpha
{
	public class ActionEaseBounceOut : ActionEase
	{
		public ActionEaseBounceOut(ActionInterval action) : base(action)
		{
		}

		protected override float Ease(float t)
		{
			if (t < 1 / 2.75f)
			{
				return 7.5625f * t * t;
			}
			if (t < 2 / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}
}
