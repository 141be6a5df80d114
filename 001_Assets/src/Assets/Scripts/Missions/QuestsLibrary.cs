/*
 * Holds the fixed quest definitions: two specials with negative ids, and the regular pool in All.
 * Each has a text key, a Value delegate, a reward and a target. Value reads live session or player
 * counters each time Quest.Target runs, not when the table is built. QuestManager draws from both
 * tables, and FindData maps saved ids back to definitions.
 */
using UnityEngine;
using Alpha;

public static class QuestsLibrary
{
    /// <summary>
    /// Ids below zero are searched only in Specials and all others only in All, by linear scan. An
    /// id in neither table gives null.
    /// </summary>
    public static QuestData? FindData(int id)
    {
        if (id < 0)
        {
            for (int i = 0; i < Specials.Length; i++)
                if (Specials[i].Id == id)
                    return Specials[i];

            return null;
        }

        for (int i = 0; i < All.Length; i++)
            if (All[i].Id == id)
                return All[i];

        return null;
    }
    
    /// <summary>
    /// QuestManager offers these only while their flag is unset, so Preset takes a baseline of 0.
    /// The quest completes once the flag turns on, since 1 - 0 &gt;= 1.
    /// </summary>
    public static QuestData[] Specials = new QuestData[2]
    {
        new QuestData
        {
            // Negative ids cannot clash with All, whose ids start at 0, and they send FindData to
            // this table.
            Id = -1,
            Key = "Quest.Commander",
            Value = () => Player.Instance.ZenrariaInstagramm ? 1 : 0, 
            Reward = 5,
            TargetValue = 1
        },
        new QuestData
        {
            Id = -2,
            Key = "Quest.Commander",
            Value = () => Player.Instance.GarrarexTwitter ? 1 : 0,
            Reward = 5,
            TargetValue = 1
        },
    };

    /// <summary>
    /// Entries without SkipPreset count from the value at Preset: Id 12 preset at 1,000,000
    /// TotalMoneyIncome completes at 3,500,000. SkipPreset entries compare the absolute value: Id
    /// 14 completes when Turns reaches 25. OneSession entries (Ids 40 and 42) are also re-preset by
    /// QuestManager.RefreshQuests, which restarts their count: Id 42 refreshed at 1,200,000
    /// MoneyFromOil needs 1,700,000.
    /// </summary>
    public static QuestData[] All = new QuestData[]
    {
        new QuestData
        {
            // Ids 20 to 25 clamp with Max(0, reputation - 10), so a reputation of 13 gives 3 and
            // meets target 3, while 8 gives 0. Several ids share a key and differ only in
            // TargetValue, which Quest.Text fills into the text.
            Id = 0,
            Key = "Quest.FastGold", 
            Value = delegate ()
            {
                int result = 0;
                // Counts only at turn 15 or earlier. From turn 16 Value returns 0, so an
                // unfinished quest loses its progress.
                if (GameSession.Current.Turns <= 15)
                    GameSession.Current.Factions.ForEach(delegate (Faction f)
                    {
                        // The comparison is strict, so a faction at exactly 10 does not count.
                        if (f.Reputation > 10)
                            result++;
                    });

                return result;
            },
            Reward = 10, 
            TargetValue = 2,
            SkipPreset = true
        },
        new QuestData
        {
            Id = 1,
            Key = "Quest.Winner",
            Value = () => Player.Instance.WarsVictored, 
            Reward = 5,
            TargetValue = 3
        },
        new QuestData
        {
            Id = 2,
            Key = "Quest.PeopleAudience50",
            Value = () => Player.Instance.GetTotalAudienceCount(GameSession.Current.Factions.People), 
            Reward = 5,
            TargetValue = 20
        },
        new QuestData
        {
            Id = 3,
            Key = "Quest.RichesAudience30",
            Value = () => Player.Instance.GetTotalAudienceCount(GameSession.Current.Factions.Riches), 
            Reward = 5,
            TargetValue = 20
        },
        new QuestData
        {
            Id = 4,
            Key = "Quest.PoliceAudience30",
            Value = () => Player.Instance.GetTotalAudienceCount(GameSession.Current.Factions.Police), 
            Reward = 5,
            TargetValue = 20
        },
        new QuestData
        {
            Id = 5,
            Key = "Quest.MilitaryAudience30",
            Value = () => Player.Instance.GetTotalAudienceCount(GameSession.Current.Factions.Military), 
            Reward = 5,
            TargetValue = 20
        },
        new QuestData
        {
            Id = 6,
            Key = "Quest.RightDefendersAudience30",
            Value = () => Player.Instance.GetTotalAudienceCount(GameSession.Current.Factions.RightDefenders), 
            Reward = 5,
            TargetValue = 20
        },
        new QuestData
        {
            Id = 7,
            Key = "Quest.FamilyAudience30",
            Value = () => Player.Instance.GetTotalAudienceCount(GameSession.Current.Factions.Mafia), 
            Reward = 5,
            TargetValue = 20
        },
        new QuestData
        {
            Id = 8,
            Key = "Quest.NearMiss",
            Value = delegate()
            {
                int result = 0;
                // The delegate captures result, which ForEach adds to for each faction before it
                // is returned.
                GameSession.Current.Factions.ForEach(delegate(Faction f)
                {
                    // Only exactly 4 counts, so target 2 needs two factions at 4 at the same time.
                    if (f.Reputation == 4)
                        result++;
                });

                return result;
            },
            Reward = 10, 
            TargetValue = 2,
            SkipPreset = true
        },
        new QuestData
        {
            Id = 9,
            Key = "Quest.FastFail", 
            Value = delegate ()
            {
                int result = 0;
                // Same turn-15 limit as Id 0, but it counts factions at 3 or lower and needs three
                // of them at once.
                if (GameSession.Current.Turns <= 15)
                    GameSession.Current.Factions.ForEach(delegate (Faction f)
                    {
                        if (f.Reputation <= 3)
                            result++;
                    });

                return result;
            },
            Reward = 10,
            TargetValue = 3,
            SkipPreset = true
        },
        new QuestData
        {
            Id = 10,
            Key = "Quest.NinthGold", 
            Value = delegate ()
            {
                int result = 0;
                GameSession.Current.Factions.ForEach(delegate (Faction f)
                { 
                    // Starting from 0 gives the highest excess over 10, never negative.
                    // Reputations 12 and 19 give max(0, 2, 9) = 9, which meets target 9, and an
                    // empty faction list gives 0.
                    result = Mathf.Max(result, f.Reputation - 10);
                });

                return result;
            },
            Reward = 15, 
            TargetValue = 9,
            SkipPreset = true
        },
        new QuestData
        {
            Id = 11,
            Key = "Quest.GoldRush",
            Value = () => Player.Instance.GoldCrossGained, 
            Reward = 5, 
            TargetValue = 3,
        },
        new QuestData
        {
            Id = 12,
            Key = "Quest.Millionare",
            Value = () => Player.Instance.TotalMoneyIncome, 
            Reward = 5,
            TargetValue = 2500000
        },
        new QuestData
        {
            Id = 13,
            Key = "Quest.Millionare",
            Value = () => Player.Instance.TotalMoneyIncome, 
            Reward = 10,
            TargetValue = 5000000
        },
        new QuestData
        {
            Id = 14,
            Key = "Quest.LongLife",
            Value = () => GameSession.Current.Turns, 
            Reward = 5,
            TargetValue = 25,
            SkipPreset = true
        },
        new QuestData
        {
            Id = 15,
            Key = "Quest.LongLife",
            Value = () => GameSession.Current.Turns, 
            Reward = 10,
            TargetValue = 50,
            SkipPreset = true
        },
        new QuestData
        {
            Id = 16,
            Key = "Quest.Jobster",
            Value = () => Player.Instance.TotalBribes, 
            Reward = 5,
            TargetValue = 5
        },
        new QuestData
        {
            Id = 17,
            Key = "Quest.Oppressor",
            Value = () => Player.Instance.TotalJails, 
            Reward = 5,
            TargetValue = 3
        },
        new QuestData
        {
            Id = 18,
            Key = "Quest.SayYes",
            Value = () => Player.Instance.YesAnswers, 
            Reward = 5,
            TargetValue = 10
        },
        new QuestData
        {
            Id = 19,
            Key = "Quest.SayNo",
            Value = () => Player.Instance.NoAnswers, 
            Reward = 5,
            TargetValue = 10
        },
        new QuestData
        {
            Id = 20,
            Key = "Quest.ForThePeople",
            Value = () => Mathf.Max(0, GameSession.Current.Factions.People.Reputation - 10), 
            Reward = 5, 
            TargetValue = 3,
            SkipPreset = true
        },
        new QuestData
        {
            Id = 21,
            Key = "Quest.ForTheRiches",
            Value = () => Mathf.Max(0, GameSession.Current.Factions.Riches.Reputation - 10), 
            Reward = 5,
            TargetValue = 3,
            SkipPreset = true
        },
        new QuestData
        {
            Id = 22,
            Key = "Quest.ForTheRights",
            Value = () => Mathf.Max(0, GameSession.Current.Factions.RightDefenders.Reputation - 10), 
            Reward = 5,
            TargetValue = 3,
            SkipPreset = true
        },
        new QuestData
        {
            Id = 23,
            Key = "Quest.ForTheArmy",
            Value = () => Mathf.Max(0, GameSession.Current.Factions.Military.Reputation - 10), 
            Reward = 5,
            TargetValue = 3,
            SkipPreset = true
        },
        new QuestData
        {
            Id = 24,
            Key = "Quest.ForThePolice",
            Value = () => Mathf.Max(0, GameSession.Current.Factions.Police.Reputation - 10), 
            Reward = 5,
            TargetValue = 3,
            SkipPreset = true
        },
        new QuestData
        {
            Id = 25,
            Key = "Quest.ForTheFamily",
            Value = () => Mathf.Max(0, GameSession.Current.Factions.Mafia.Reputation - 10), 
            Reward = 5,
            TargetValue = 3,
            SkipPreset = true
        },
        new QuestData
        {
            Id = 26,
            Key = "Quest.GoldRush",
            Value = () => Player.Instance.GoldCrossGained, 
            Reward = 15,
            TargetValue = 15
        },
        new QuestData
        {
            Id = 27,
            Key = "Quest.GoldRush",
            Value = () => Player.Instance.GoldCrossGained, 
            Reward = 20,
            TargetValue = 30
        },
        new QuestData
        {
            Id = 28,
            Key = "Quest.RedZone",
            Value = delegate ()
            {
                int result = 0;
                GameSession.Current.Factions.ForEach(
                    delegate (Faction f)
                    {
                        // Same count as Id 9, without the turn limit.
                        if (f.Reputation <= 3)
                            result++;
                    }
                );

                return result;
            },
            Reward = 10,
            TargetValue = 3,
            SkipPreset = true
        },
        new QuestData
        {
            Id = 30,
            Key = "Quest.HalfLove", 
            Value = delegate ()
            {
                int result = 0;
                GameSession.Current.Factions.ForEach(
                    delegate (Faction f)
                    {
                        // Same count as Id 0, without the turn limit.
                        if (f.Reputation > 10)
                            result++;
                    }
                );

                return result;
            },
            Reward = 10,
            TargetValue = 2,
            SkipPreset = true
        },
        new QuestData
        {
            Id = 31,
            Key = "Quest.Untochable",
            Value = () => Player.Instance.AttempAvoided, 
            Reward = 10,
            TargetValue = 1
        },
        new QuestData
        {
            Id = 32,
            Key = "Quest.Untochable",
            Value = () => Player.Instance.AttempAvoided, 
            Reward = 15,
            TargetValue = 3
        },
        new QuestData
        {
            Id = 33,
            Key = "Quest.Secure",
            Value = () => Player.Instance.SecurityKilled,
            Reward = 10,
            TargetValue = 1
        },
        new QuestData
        {
            Id = 34,
            Key = "Quest.Passion", 
            Value = () => Player.Instance.PopularPassions, 
            Reward = 5,
            TargetValue = 3
        },
        new QuestData
        {
            Id = 35,
            Key = "Quest.OneTimeSurvivor",
            Value = () => Player.Instance.Catastrophies, 
            Reward = 5,
            TargetValue = 1
        },
        new QuestData
        {
            Id = 36,
            Key = "Quest.Survivor",
            Value = () => Player.Instance.Catastrophies, 
            Reward = 15,
            TargetValue = 3
        },
        new QuestData
        {
            Id = 37,
            Key = "Quest.Plagues",
            Value = () => Player.Instance.Plagues, 
            Reward = 15,
            TargetValue = 3
        },
        new QuestData
        {
            Id = 38,
            Key = "Quest.Cataclysms",
            Value = () => Player.Instance.Cataclysms, 
            Reward = 15,
            TargetValue = 3
        },
        new QuestData
        {
            Id = 39,
            Key = "Quest.OilKing",
            Value = () => Player.Instance.OilDerricks,
            Reward = 5,
            TargetValue = 3
        },
        new QuestData
        {
            Id = 40,
            Key = "Quest.BlackGold",
            Value = () => Player.Instance.OilDerricks,
            Reward = 5,
            TargetValue = 2,
            OneSession = true
        },
        new QuestData
        {
            Id = 41,
            Key = "Quest.OilMoney", 
            Value = () => Player.Instance.MoneyFromOil, 
            Reward = 5,
            TargetValue = 2000000
        },
        new QuestData
        {
            Id = 42,
            Key = "Quest.FastOilMoney", 
            Value = () => Player.Instance.MoneyFromOil, 
            Reward = 15,
            TargetValue = 500000,
            OneSession = true
        },
    };
}
