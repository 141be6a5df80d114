/*
 * Keeps per-identifier achievement values and leaderboard scores in two dictionaries that are
 * serialized under the keys "achievements" and "leaderboards" as part of a singleton host data
 * segment. Both dictionaries are created lazily by the first Set call and set back to null on
 * reset. The Json attributes leave a null dictionary out of the output.
 */
using Hive;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Hive.GameCenter
{
   internal class GameCenterCache : HiveHostDataSegmentSingleton<GameCenterCache>
   {
      [JsonProperty("achievements", NullValueHandling = NullValueHandling.Ignore)]
      private Dictionary<string, int> _achievements;

      [JsonProperty("leaderboards", NullValueHandling = NullValueHandling.Ignore)]
      private Dictionary<string, long> _leaderboards;

      public int GetAchievementValue(string id, int defaultValue = 0)
      {
         int value = defaultValue;

         if (_achievements != null && _achievements.TryGetValue(id, out value))
         {
            return value;
         }

         // A failed TryGetValue leaves value at 0 rather than at defaultValue, so the miss path
         // returns defaultValue itself.
         return defaultValue;
      }

      public void SetAchievementValue(string id, int value)
      {
         if (_achievements == null)
         {
            _achievements = new Dictionary<string, int>();
         }

         _achievements[id] = value;
      }

      public void ResetAchievements()
      {
         _achievements = null;
      }

      public long GetLeaderboardValue(string id, long defaultValue = 0)
      {
         long value = defaultValue;

         if (_leaderboards != null && _leaderboards.TryGetValue(id, out value))
         {
            return value;
         }

         return defaultValue;
      }

      public void SetLeaderboardValue(string id, long value)
      {
         if (_leaderboards == null)
         {
            _leaderboards = new Dictionary<string, long>();
         }

         _leaderboards[id] = value;
      }

      public void ResetLeaderboards()
      {
         _leaderboards = null;
      }

      public override void ResetToDefault()
      {
         ResetAchievements();
         ResetLeaderboards();
      }
   }
}
