/// <summary>
/// Carries the new money amount, which MoneyUpdater passes to its counter's ChangeValue.
/// </summary>
public class MoneyChangedEvent : GameEvent
{
	public int Value;

	public MoneyChangedEvent(int value)
	{
		Value = value;
	}
}
