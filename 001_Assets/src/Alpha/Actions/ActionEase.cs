namespace Alpha
{
	/// <summary>
	/// Runs an action with its progress reshaped by an easing curve.
	/// </summary>
	public abstract class ActionEase : ActionInterval
	{
		private readonly ActionInterval _action;

		protected ActionEase(ActionInterval action) : base(action.Duration)
		{
			_action = action;
		}

		public override void Start(IActionTarget target)
		{
			base.Start(target);
			_action.Start(target);
		}

		public override void Update(float t)
		{
			_action.Update(Ease(t));
		}

		protected abstract float Ease(float t);
	}
}
