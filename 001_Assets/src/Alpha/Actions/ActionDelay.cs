/*
 * Takes up its duration while leaving the target unchanged.
 */
namespace Alpha
{
	public class ActionDelay : ActionInterval
	{
		public ActionDelay(float duration) : base(duration)
		{
		}

		public override void Update(float t)
		{
		}
	}
}
