/*
 * Callback for a leaderboard change, with the source of its value.
 */
namespace Hive.GameCenter
{
    public delegate void LeaderboardEventHandler(GcLeaderboard leaderboard, DataSource source);
}
