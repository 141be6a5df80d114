/// <summary>
/// Game event carrying a number of seconds, set by the constructor.
/// </summary>
public class TimerWarningEvent : GameEvent
{
    public int Seconds;

    public TimerWarningEvent(int seconds)
    {
        Seconds = seconds;
    }
}
