/*
 * Sync data for achievements and leaderboards, and whether processing is needed.
 */
namespace Hive.GameCenter
{
   public interface ISyncOperationContext
   {
      SyncOperationData<GcAchievement> Achievements { get; }
      SyncOperationData<GcLeaderboard> Leaderboards { get; }
      bool NeedToProcess { get; }
   }
}
