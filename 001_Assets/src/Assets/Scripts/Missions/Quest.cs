/*
 * Tracks one quest as the change in a QuestData counter since a baseline, and completes it once
 * that change reaches the target. Preset sets the baseline and target and then calls Target.
 * Target may run again at any time, and only the first time the goal is met does it bump the
 * Performer achievement and raise QuestCompletedEvent.
 */
using System;
using System.IO;

public class Quest : ISerializable
{
    public QuestData Data;

    public int StartingValue;
    public int CurrentValue;
    public int TargetValue;

    public bool Completed;

    public Quest(QuestData data)
    {
        Data = data;
    }

    /// <summary>
    /// The read order must match Serialize: four fields through Deserialize, then the data id. An
    /// id QuestsLibrary cannot find makes .Value throw InvalidOperationException.
    /// </summary>
    public Quest(BinaryReader reader)
    {
        Deserialize(reader);

        Data = QuestsLibrary.FindData(reader.ReadInt32()).Value;
    }

    public string Text
    {
        get
        {
            return String.Format(LangLibrary.GetText(Data.Key), Help.FormatMoney(TargetValue));
        }
    }

    public void Preset()
    {
        // With SkipPreset the baseline is left as it is (0 for a new Quest), so progress is the
        // counter's absolute value.
        if (!Data.SkipPreset)
            StartingValue = Data.Value();

        TargetValue = Data.TargetValue;

        Target();
    }

    public void Target()
    {
        if (Completed)
            return;

        // Example: baseline 5, counter 8, target 3 gives 3, which completes the quest.
        CurrentValue = Data.Value() - StartingValue;

        if (CurrentValue >= TargetValue)
        {
            Completed = true;
            AchievementProgress.IncreaseBy("Performer", 1);
            Events.Instance.Raise(new QuestCompletedEvent(this));
        }
    }

    public void Serialize(BinaryWriter writer)
    {
        writer.Write(Completed);
        writer.Write(StartingValue);
        writer.Write(CurrentValue);
        writer.Write(TargetValue);
        writer.Write(Data.Id);
    }

    public void Deserialize(BinaryReader reader)
    {
        Completed = reader.ReadBoolean();
        StartingValue = reader.ReadInt32();
        CurrentValue = reader.ReadInt32();
        TargetValue = reader.ReadInt32();
    }

    public override string ToString()
    {
        return String.Format("Quest {0}: \"{1}\" ({2}/{3})", Data.Id, Text, CurrentValue, TargetValue);
    }
}
