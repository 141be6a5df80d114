/*
 * Duration is the sum of the children's durations. Update converts progress to elapsed time and
 * walks the children in order, finishing each one it passes with Update(1) before starting the
 * next, so each child starts from the state the one before it left.
 */
namespace Alpha
{
	/// <summary>
	/// Runs its actions one after another.
	/// </summary>
	public class ActionSequence : ActionInterval
	{
		private readonly ActionFiniteTime[] _actions;
		private int _index;
		private float _begin;

		public ActionSequence(params ActionFiniteTime[] actions) : base(TotalDuration(actions))
		{
			_actions = actions;
		}

		private static float TotalDuration(ActionFiniteTime[] actions)
		{
			float sum = 0;
			foreach (var action in actions)
			{
				sum += action.Duration;
			}
			return sum;
		}

		public override void Start(IActionTarget target)
		{
			base.Start(target);
			_index = 0;
			_begin = 0;
			if (_actions.Length > 0)
			{
				_actions[0].Start(target);
			}
		}

		public override void Update(float t)
		{
			float time = t * Duration;
			while (_index < _actions.Length)
			{
				var action = _actions[_index];
				// _begin is where the current child starts on the sequence's timeline.
				if (time < _begin + action.Duration)
				{
					// A zero-length child skips this division; it runs through Update(1) below
					// once time reaches its begin.
					if (action.Duration > 0)
					{
						action.Update((time - _begin) / action.Duration);
					}
					return;
				}
				action.Update(1);
				_begin += action.Duration;
				if (++_index < _actions.Length)
				{
					_actions[_index].Start(Target);
				}
			}
		}
	}
}
