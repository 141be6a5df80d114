/*
 * Links the game's achievement names to platform achievement ID keys. The string constants are the
 * names that the game passes around. The static constructor fills a private dictionary once,
 * before any method of the class runs. GetAchievementId looks up a name and returns the matching
 * key, or null when the name has no entry.
 */
using System.Collections.Generic;

public static class Achievements
{
    public const string AllGold = "AllGold";
    public const string Anarchy = "Anarchy";
    public const string SayNo = "SayNo";
    public const string BudgetMaster = "BudgetMaster";
    public const string Rich = "Rich";
    public const string Conqueror = "Conqueror";
    public const string ForTheArmy = "ForTheArmy";
    public const string ForTheFreedom = "ForTheFreedom";
    public const string ForThePeople = "ForThePeople";
    public const string ForThePolice = "ForThePolice";
    public const string ForTheRiches = "ForTheRiches";
    public const string Hetero = "Hetero";
    public const string Hitler = "Hitler";
    public const string Monarch = "Monarch";
    /// <summary>
    /// The constant is named Patriot but its value is "Peace", so the dictionary key for this entry
    /// is "Peace"; a caller passing the literal "Patriot" gets null and must use the constant.
    /// </summary>
    public const string Patriot = "Peace";
    public const string Plots = "Plots";
    public const string SoRich = "SoRich";
    public const string Thinker = "Thinker";
    public const string XXX = "XXX";

    public const string Traitor = "Traitor";
    public const string Adored = "Adored";
    public const string Brain = "Brain";
    public const string Performer = "Performer";
    public const string Castro = "Castro";
    public const string StoneWall = "StoneWall";
    public const string Untouchable = "Untouchable";
    public const string Punisher = "Punisher";
    public const string Victory = "Victory";
    public const string TrueLeader = "TrueLeader";
    public const string Armageddon = "Armageddon";
    public const string OilKing = "OilKing";

    public const string BlackGold = "BlackGold";
    public const string EarthGold = "EarthGold";

    /// <summary>
    /// Constants are inlined at compile time, so reading one does not run the static constructor;
    /// the dictionary is only guaranteed to be filled when GetAchievementId is called.
    /// </summary>
    static Dictionary<string, string> _achievementsIds;

    /// <summary>
    /// Uses TryGetValue, so an unknown name returns null instead of throwing; a null name makes
    /// Dictionary throw ArgumentNullException.
    /// </summary>
    public static string GetAchievementId(string achievementName)
    {
        string id;
        if (_achievementsIds.TryGetValue(achievementName, out id))
        {
            return id;
        }

        return null;
    }

    static Achievements()
    {
        // Add throws ArgumentException on a duplicate key; inside a static constructor that
        // becomes a TypeInitializationException, and every later use of the class fails.
        _achievementsIds = new Dictionary<string, string>();

        // Each of the 33 name constants gets exactly one entry here; a new constant without an Add
        // line makes GetAchievementId return null for it.
        _achievementsIds.Add(Achievements.BudgetMaster, "ACHIEVEMENT_ID_BUDGET_MASTER");
        _achievementsIds.Add(Achievements.SayNo, "ACHIEVEMENT_ID_SAY_NO");
        _achievementsIds.Add(Achievements.ForTheFreedom, "ACHIEVEMENT_ID_FOR_THE_FREEDOM");
        _achievementsIds.Add(Achievements.ForThePeople, "ACHIEVEMENT_ID_FOR_THE_PEOPLE");
        _achievementsIds.Add(Achievements.Thinker, "ACHIEVEMENT_ID_THINKER");
        _achievementsIds.Add(Achievements.TrueLeader, "ACHIEVEMENT_ID_TRUE_LEADER");
        _achievementsIds.Add(Achievements.Traitor, "ACHIEVEMENT_ID_TRAITOR");
        _achievementsIds.Add(Achievements.Adored, "ACHIEVEMENT_ID_ADORED");
        _achievementsIds.Add(Achievements.Brain, "ACHIEVEMENT_ID_BRAIN");
        _achievementsIds.Add(Achievements.Plots, "ACHIEVEMENT_ID_PLOTS");
        _achievementsIds.Add(Achievements.Performer, "ACHIEVEMENT_ID_PERFORMER");
        _achievementsIds.Add(Achievements.Untouchable, "ACHIEVEMENT_ID_UNTOUCHABLE");
        _achievementsIds.Add(Achievements.AllGold, "ACHIEVEMENT_ID_ALL_GOLD");
        _achievementsIds.Add(Achievements.Hitler, "ACHIEVEMENT_ID_HITLER");
        _achievementsIds.Add(Achievements.Monarch, "ACHIEVEMENT_ID_MONARCH");
        _achievementsIds.Add(Achievements.Punisher, "ACHIEVEMENT_ID_PUNISHER");
        _achievementsIds.Add(Achievements.StoneWall, "ACHIEVEMENT_ID_STONE_WALL");
        _achievementsIds.Add(Achievements.XXX, "ACHIEVEMENT_ID_XXX");
        _achievementsIds.Add(Achievements.Conqueror, "ACHIEVEMENT_ID_CONQUEROR");
        _achievementsIds.Add(Achievements.Rich, "ACHIEVEMENT_ID_RICH");
        _achievementsIds.Add(Achievements.ForTheArmy, "ACHIEVEMENT_ID_FOR_THE_ARMY");
        _achievementsIds.Add(Achievements.ForThePolice, "ACHIEVEMENT_ID_FOR_THE_POLICE");
        _achievementsIds.Add(Achievements.ForTheRiches, "ACHIEVEMENT_ID_FOR_THE_RICHES");
        _achievementsIds.Add(Achievements.Victory, "ACHIEVEMENT_ID_VICTORY");
        _achievementsIds.Add(Achievements.Hetero, "ACHIEVEMENT_ID_HETERO");
        _achievementsIds.Add(Achievements.Armageddon, "ACHIEVEMENT_ID_ARMAGEDDON");
        _achievementsIds.Add(Achievements.Anarchy, "ACHIEVEMENT_ID_ANARCHY");
        _achievementsIds.Add(Achievements.Castro, "ACHIEVEMENT_ID_CASTRO");
        _achievementsIds.Add(Achievements.SoRich, "ACHIEVEMENT_ID_SO_RICH");
        _achievementsIds.Add(Achievements.Patriot, "ACHIEVEMENT_ID_PATRIOT");
        _achievementsIds.Add(Achievements.OilKing, "ACHIEVEMENT_ID_OIL_KING");
        _achievementsIds.Add(Achievements.BlackGold, "ACHIEVEMENT_ID_BLACK_GOLD");
        _achievementsIds.Add(Achievements.EarthGold, "ACHIEVEMENT_ID_EARTH_GOLD");
    }
}
