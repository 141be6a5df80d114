/*
 * Routes progress to achievements in the GameCenter list: IncreaseBy adds to the session counter
 * of one-session achievements and to Value otherwise, returning without effect for unknown ids or
 * entries that are not Achievement. ResetSessionAchievements zeroes every one-session counter.
 */
using Hive.GameCenter;

public static class AchievementProgress {

    public static void IncreaseBy(string achievementName, int value = 1) {
        string id = Achievements.GetAchievementId(achievementName);
        var achievement = GameCenter.Achievements.Find(id) as Achievement;
        if (achievement == null) {
            return;
        }
        if (achievement.OneSession) {
            achievement.SessionValue += value;
        } else {
            achievement.Value += value;
        }
    }

    public static void ResetSessionAchievements() {
        var achievements = GameCenter.Achievements;
        for (int i = 0; i < achievements.Count; i++) {
            var achievement = achievements[i] as Achievement;
            if (achievement != null) {
                if (achievement.OneSession) achievement.SessionValue = 0;
            }
        }
    }

}
