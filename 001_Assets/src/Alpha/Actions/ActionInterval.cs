namespace Alpha
{
	/// <summary>
	/// An action that lasts a time (the ones eases and repeats accept).
	/// </summary>
	public abstract class ActionInterval : ActionFiniteTime
	{
		protected ActionInterval(float duration) : base(duration)
		{
		}
	}
}
