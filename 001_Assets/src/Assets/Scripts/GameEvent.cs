/// <summary>
/// Empty base of events sent through Events, for example MoneyChangedEvent.
/// </summary>
public abstract class GameEvent
{
}
