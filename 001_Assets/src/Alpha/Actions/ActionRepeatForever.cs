/*
 * Never finishes; it steps the inner action with real time and restarts it once it is done, so any
 * time left past its end is dropped.
 */
namespace Alpha
{
	public class ActionRepeatForever : Action
	{
		private readonly ActionInterval _action;

		public ActionRepeatForever(ActionInterval action)
		{
			_action = action;
		}

		public override bool IsDone { get { return false; } }

		public override void Start(IActionTarget target)
		{
			base.Start(target);
			_action.Start(target);
		}

		public override void Step(float dt)
		{
			_action.Step(dt);
			if (_action.IsDone)
			{
				_action.Start(Target);
			}
		}
	}
}
