/*
 * Pairs the achievement and leaderboard parts of one sync pass; the pass has work while either
 * part still has a result of None.
 */
namespace Hive.GameCenter
{
   public class SyncOperationContext : ISyncOperationContext
   {
      SyncOperationData<GcAchievement> _achievements = new SyncOperationData<GcAchievement>();
      SyncOperationData<GcLeaderboard> _leaderboards = new SyncOperationData<GcLeaderboard>();

      public SyncOperationData<GcAchievement> Achievements { get { return _achievements; } }
      public SyncOperationData<GcLeaderboard> Leaderboards { get { return _leaderboards; } }
      public bool NeedToProcess { get { return Achievements.NeedToProcess || Leaderboards.NeedToProcess; } }
   }
}
