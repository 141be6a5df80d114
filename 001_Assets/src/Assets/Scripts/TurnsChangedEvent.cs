/// <summary>
/// Carries the new turn count, which TurnsUpdater passes to its counter's ChangeValue.
/// </summary>
public class TurnsChangedEvent : GameEvent
{
	public int Value;

	public TurnsChangedEvent(int value)
	{
		Value = value;
	}
}
