/// <summary>
/// Game event that holds a fee amount, raised through Events.
/// </summary>
public class FeeChangedEvent : GameEvent
{
	public int Value;

	public FeeChangedEvent(int value)
	{
		Value = value;
	}
}
