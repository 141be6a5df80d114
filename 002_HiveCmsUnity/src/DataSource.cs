namespace Hive.GameCenter
{
   // Where a new achievement / leaderboard value comes from: the saved value at start, the game, or the platform.
   public enum DataSource
   {
      Init,
      Local,
      Remote
   }
}
