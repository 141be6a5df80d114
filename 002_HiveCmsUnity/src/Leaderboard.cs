/*
 * Leaderboard that persists its local score whenever it changes. The score goes into
 * GameCenterCache under its identifier or, when the object was built with the obsolete key
 * constructor, into PlayerData at the key path, with PlayerData marked dirty.
 */
using System;

namespace Hive.GameCenter
{
   public class Leaderboard : GcLeaderboard
   {
      string _key;

      [Obsolete("This constructor uses PlayerData to store leaderboard progress, but PlayerData is deprecated. Use this only to ensure compatibility with old projects!")]
      public Leaderboard(string keyName, string identifier) : base(identifier)
      {
         if (string.IsNullOrEmpty(keyName)) { throw new ArgumentNullException("keyName"); }
         _key = keyName;
         long score = PlayerData.Instance.Data.OptInt64FromPath(_key, 0);
         Initialize(score);
      }

      public Leaderboard(string identifier) : base(identifier) { }

      protected internal override void OnLoadData()
      {
         // Initialize only raises the score, so a cached value lower than the current one has no
         // effect.
         long score = GameCenterCache.Instance.GetLeaderboardValue(Identifier, 0);
         Initialize(score);
      }

      protected override void OnScoreChanged(DataSource source, long score)
      {
         if (string.IsNullOrEmpty(_key))
         {
            GameCenterCache.Instance.SetLeaderboardValue(Identifier, score);
         }
         else
         {
            PlayerData.Instance.Data.SetInt64ToPath(_key, score);
            PlayerData.Instance.SetDirty();
         }

         base.OnScoreChanged(source, score);
      }

      public string NodePath { get { return _key; } }
   }
}
