/*
 * Duration is the longest child's duration. Children that long get the progress as it is; shorter
 * ones run at their own pace and then hold at 1. With 2 s and 1 s children at t=0.25, they get
 * 0.25 and 0.5. A zero-length child gets 1 once t is above 0.
 */
using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Runs its actions at the same time.
	/// </summary>
	public class ActionUnion : ActionInterval
	{
		private readonly ActionFiniteTime[] _actions;

		public ActionUnion(params ActionFiniteTime[] actions) : base(LongestDuration(actions))
		{
			_actions = actions;
		}

		private static float LongestDuration(ActionFiniteTime[] actions)
		{
			float max = 0;
			foreach (var action in actions)
			{
				max = Mathf.Max(max, action.Duration);
			}
			return max;
		}

		public override void Start(IActionTarget target)
		{
			base.Start(target);
			foreach (var action in _actions)
			{
				action.Start(target);
			}
		}

		public override void Update(float t)
		{
			foreach (var action in _actions)
			{
				action.Update(action.Duration >= Duration ? t : Mathf.Min(1, t * Duration / action.Duration));
			}
		}
	}
}
