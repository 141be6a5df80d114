/*
 * Callback for an achievement change, with the source of its value.
 */
namespace Hive.GameCenter
{
    public delegate void AchievementEventHandler(GcAchievement achievement, DataSource source);
}
