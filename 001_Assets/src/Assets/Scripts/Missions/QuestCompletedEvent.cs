/// <summary>
/// Carries the quest that just met its target to event listeners.
/// </summary>
public class QuestCompletedEvent : GameEvent
{
    public Quest Quest;

    public QuestCompletedEvent(Quest quest)
    {
        Quest = quest;
    }
}
