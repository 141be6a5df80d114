/*
 * Keeps three daily quests. On a new calendar day, once QUEST1_HOUR is reached, the slots are
 * cleared. On the next new hour with an empty set, a special or random first quest is drawn plus
 * two random quests with distinct ids, all are preset, and Player.Instance.QuestsCycle advances.
 * Completions return through OnQuestCompleted to QuestControl. Date, last checked hour and slots
 * are saved and loaded together through StorageOld.
 */
using System;
using System.IO;
using UnityEngine;
using Alpha;

public class QuestManager : MonoBehaviour, ISerializable
{
    /// <summary>
    /// Local hour (0 to 23) at which a quest day starts. It is also the countdown target in
    /// QuestTimeLeft.
    /// </summary>
    public const int QUEST1_HOUR = 4;

    private static QuestManager _instance;

    public DateTime Date;
    public Quest[] Quests = new Quest[3];
    public int CompletedQuestsCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < Quests.Length; i++)
                if (Quests[i] != null && Quests[i].Completed)
                    count++;

            return count;
        }
    }
    /// <summary>
    /// -1 lets the next hourly check pass, since DateTime.Hour is 0 to 23.
    /// </summary>
    private int _lastCheckedHour = -1;

    private string FILE_NAME = "quests";

    public static QuestManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Created lazily and loaded at once, so saved quests are present before the first
                // Update.
                Transform sceneTransform = SceneController.Instance.gameObject.transform;
                _instance = sceneTransform.gameObject.AddComponent<QuestManager>();
                _instance.LoadProgress();
            }

            return _instance;
        }
    }
    
    public void CheckQuests()
    {
        for (int i = 0; i < Quests.Length; i++)
        {
            if (Quests[i] != null)
                Quests[i].Target();
        }
    }

    public void RefreshQuests()
    {
        for (int i = 0; i < Quests.Length; i++)
        {
            // Only OneSession quests are re-baselined. Preset's Target call cannot undo a
            // completion.
            if (Quests[i] != null && Quests[i].Data.OneSession)
                Quests[i].Preset();
        }
    }

    public void SaveProgress()
    {
        StorageOld.Save(this, FILE_NAME);
    }

    public void LoadProgress()
    {
        if (!StorageOld.Load(this, FILE_NAME, null, null))
        {
            // After a failed load, Date is set to yesterday. Example: at 10:00 the date differs
            // and 10 >= 4, so the slots reset; then 10 > -1 with slot 0 null, so three quests are
            // drawn.
            ClearQuests();
            _lastCheckedHour = -1;
            Date = DateTime.Now.Date.AddDays(-1);
        }
    }

    private void ClearQuests()
    {
        for (int i = 0; i < Quests.Length; i++)
            Quests[i] = null;
    }

    private void Start()
    {
        Events.Instance.AddListener<QuestCompletedEvent>(OnQuestCompleted);
    }

	private void Update ()
    {
        // The reset waits for QUEST1_HOUR. Until it runs, an hour recorded late on the previous
        // day (for example 23) keeps the hourly block from firing at hours 0 to 3.
        if (Date != DateTime.Now.Date)
        {
            if (DateTime.Now.Hour >= QUEST1_HOUR)
            {
                Date = DateTime.Now.Date;
                _lastCheckedHour = -1;
                ClearQuests();
            }
        }

        if (DateTime.Now.Hour > _lastCheckedHour)
        {
            if (Quests[0] == null)
            {
                QuestData? data = null;
                // Cycles 0 and 4 offer Specials[0] if its flag is unset, otherwise Specials[1].
                // Cycle 2 offers only Specials[1]. Any other cycle, or flags already set, falls
                // through to a random pick from All.
                switch (Player.Instance.QuestsCycle)
                {
                    case 0:
                    case 4:
                        if (!Player.Instance.ZenrariaInstagramm)
                            data = QuestsLibrary.Specials[0];
                        else if(!Player.Instance.GarrarexTwitter)
                            data = QuestsLibrary.Specials[1];

                        break;
                    case 2:
                        if (!Player.Instance.GarrarexTwitter)
                            data = QuestsLibrary.Specials[1];

                        break;
                }

                if (data == null)
                    data = QuestsLibrary.All[Help.Random.Next(QuestsLibrary.All.Length)];

                Quests[0] = new Quest(data.Value);

                QuestData next;
                do
                {
                    // Special ids are negative, so after a special the first draw always passes.
                    // All must hold at least three distinct ids for these loops to end.
                    next = QuestsLibrary.All[Help.Random.Next(QuestsLibrary.All.Length)];
                }
                while (next.Id == Quests[0].Data.Id);
                Quests[1] = new Quest(next);

                do
                {
                    next = QuestsLibrary.All[Help.Random.Next(QuestsLibrary.All.Length)];
                }
                while (next.Id == Quests[0].Data.Id || next.Id == Quests[1].Data.Id);
                Quests[2] = new Quest(next);

                // Replacement is reported before Preset, because Preset's Target check can
                // complete a quest at once and call OnQuestCompleted.
                QuestControl.Instance.SetQuestReplaced(0);
                QuestControl.Instance.SetQuestReplaced(1);
                QuestControl.Instance.SetQuestReplaced(2);
                Quests[0].Preset();
                Quests[1].Preset();
                Quests[2].Preset();
                Player.Instance.QuestsCycle++;
            }

            // Recorded even when nothing is drawn, so this block runs at most once per hour.
            _lastCheckedHour = DateTime.Now.Hour;
        }
    }

    private void OnQuestCompleted(QuestCompletedEvent e)
    {
        bool allQuestsCompleted = true;
        for (int i = 0; i < Quests.Length; i++)
        {
            // A null slot counts as unfinished, so the chest needs all three slots filled and
            // completed.
            if (Quests[i] == null)
                allQuestsCompleted = false;
            else
            {
                if (!Quests[i].Completed)
                    allQuestsCompleted = false;

                if (Quests[i] == e.Quest)
                    QuestControl.Instance.SetQuestCompleted(i);
            }
        }

        if (allQuestsCompleted)
            QuestControl.Instance.AllQuestsCompleted(GameConst.QUEST_CHEST);
    }

    public TimeSpan QuestTimeLeft(int idx)
    {
        DateTime now = DateTime.Now;
        // Targets QUEST1_HOUR today, or tomorrow if that time has passed. Examples: 22:30 gives
        // 5:30:00, 03:00 gives 1:00:00, and exactly 04:00:00 gives zero.
        DateTime nextQuestsTime = new DateTime(now.Year, now.Month, now.Day, QUEST1_HOUR, 0, 0);
        TimeSpan ts = nextQuestsTime - now;
        if (ts.Ticks < 0)
        {
            nextQuestsTime = new DateTime(now.Year, now.Month, now.Day, QUEST1_HOUR, 0, 0).AddDays(1);
            ts = nextQuestsTime - now;
        }

        return ts;
    }

    public string QuestTimeLeftString(int idx)
    {
        TimeSpan timeLeft = Instance.QuestTimeLeft(idx);
        // The span is always under one day, so the Hours component is enough.
        return String.Format("{0}:{1:00}:{2:00}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
    }

    public string OverallTimeLeftString()
    {
        return QuestTimeLeftString(0);
    }

    public void Serialize(BinaryWriter writer)
    {
        // Each slot is written as a presence flag followed by the quest's own fields. Deserialize
        // reads in the same order.
        writer.Write(Date.Ticks);
        writer.Write(_lastCheckedHour);
        for (int i = 0; i < Quests.Length; i++)
        {
            if (Quests[i] != null)
            {
                writer.Write(true);
                Quests[i].Serialize(writer);
            }
            else
            {
                writer.Write(false);
            }
        }
    }

    public void Deserialize(BinaryReader reader)
    {
        Date = new DateTime(reader.ReadInt64());
        _lastCheckedHour = reader.ReadInt32();

        for (int i = 0; i < Quests.Length; i++)
        {
            // An absent slot is skipped and keeps whatever this instance already held.
            if (!reader.ReadBoolean())
                continue;

            Quests[i] = new Quest(reader);
        }
    }

    private void OnDestroy()
    {
        Events.Instance.RemoveListener<QuestCompletedEvent>(OnQuestCompleted);
    }
}
