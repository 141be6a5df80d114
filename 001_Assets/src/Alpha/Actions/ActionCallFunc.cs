namespace Alpha
{
	/// <summary>
	/// Calls a function with the target when reached.
	/// </summary>
	public class ActionCallFunc : ActionFiniteTime
	{
		private readonly System.Action<IActionTarget> _func;

		public ActionCallFunc(System.Action<IActionTarget> func) : base(0)
		{
			_func = func;
		}

		public override void Update(float t)
		{
			_func(Target);
		}
	}
}
