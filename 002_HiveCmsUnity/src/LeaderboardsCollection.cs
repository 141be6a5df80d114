/*
 * Leaderboard collection whose SetScore returns false for an unknown identifier and otherwise sets
 * the score locally.
 */
namespace Hive.GameCenter
{
   public class LeaderboardsCollection : GameCenterObjectsCollection<GcLeaderboard>
   {
      public bool SetScore(string identifier, int score)
      {
         GcLeaderboard leaderboard = Find(identifier);
         if (leaderboard == null)
         {
            return false;
         }

         leaderboard.Score = score;
         return true;
      }
   }
}
