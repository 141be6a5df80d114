/*
 * Duration is the inner duration times the count. Update scales progress by the count, finishes
 * and restarts the inner action for each whole run passed, and hands the fraction to the current
 * run: with 3 runs, t=0.5 finishes run one and gives run two 0.5.
 */
namespace Alpha
{
	public class ActionRepeat : ActionInterval
	{
		private readonly ActionInterval _action;
		private readonly int _times;
		private int _count;

		public ActionRepeat(ActionInterval action, int times) : base(action.Duration * times)
		{
			_action = action;
			_times = times;
		}

		public override void Start(IActionTarget target)
		{
			base.Start(target);
			_count = 0;
			_action.Start(target);
		}

		public override void Update(float t)
		{
			float time = t * _times;
			while (_count < _times && time >= _count + 1)
			{
				_action.Update(1);
				if (++_count < _times)
				{
					_action.Start(Target);
				}
			}
			if (_count < _times)
			{
				_action.Update(time - _count);
			}
		}
	}
}
