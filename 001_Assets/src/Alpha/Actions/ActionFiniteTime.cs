using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// An action that ends: Update(t) gets the progress 0..1 (instant actions have no duration).
	/// </summary>
	public abstract class ActionFiniteTime : Action
	{
		public readonly float Duration;
		private float _elapsed;

		protected ActionFiniteTime(float duration)
		{
			Duration = duration;
		}

		public override bool IsDone { get { return _elapsed >= Duration; } }

		public override void Start(IActionTarget target)
		{
			base.Start(target);
			_elapsed = 0;
		}

		public override void Step(float dt)
		{
			_elapsed += dt;
			Update(Duration > 0 ? Mathf.Min(1, _elapsed / Duration) : 1);
		}

		public abstract void Update(float t);
	}
}
