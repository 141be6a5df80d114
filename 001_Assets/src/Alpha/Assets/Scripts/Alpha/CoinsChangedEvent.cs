/// <summary>
/// Game event that holds a coin amount, raised through Events.
/// </summary>
public class CoinsChangedEvent : GameEvent
{
	public int Value;

	public CoinsChangedEvent(int value)
	{
		Value = value;
	}
}
