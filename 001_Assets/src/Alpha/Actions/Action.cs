namespace Alpha
{
	/// <summary>
	/// A tween step run by the ActionManager on one target (cocos2d style).
	/// </summary>
	public abstract class Action
	{
		public int Tag;

		public IActionTarget Target { get; private set; }

		public abstract bool IsDone { get; }

		public virtual void Start(IActionTarget target)
		{
			Target = target;
		}

		public abstract void Step(float dt);
	}
}
