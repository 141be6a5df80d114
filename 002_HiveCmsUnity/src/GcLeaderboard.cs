/*
 * Holds one leaderboard's local and remote scores as 64-bit values. The local score only rises:
 * local and init scores apply when higher, and a remote score is always stored and lifts the local
 * score when higher. Reset returns to local 0 and remote -1, the marker that no remote score has
 * arrived, so Synchronized is false until the two match.
 */
using UnityEngine;

namespace Hive.GameCenter
{
   public class GcLeaderboard : GcObject
   {
      long _localScore;
      long _remoteScore = -1;

      public GcLeaderboard(string identifier) : base(identifier) { }

      public GcLeaderboard(string identifier, long score) : base(identifier)
      {
         Initialize(score);
      }

      public override bool Synchronized
      {
         get { return _localScore == _remoteScore; }
      }

      public long Score
      {
         get { return _localScore; }
         set { SetScore(DataSource.Local, value); }
      }

      public long RemoteScore { get { return _remoteScore; } }

      public void Initialize(long score)
      {
         GameCenter.AssertStarted(false, true);
         SetScore(DataSource.Init, score);
      }

      public virtual void Reset()
      {
         _localScore = 0;
         _remoteScore = -1;
         OnScoreChanged(DataSource.Init, _localScore);
      }
      
      internal void SetScore(DataSource source, long score)
      {
         bool scoreChanged = false;

         if (source == DataSource.Remote)
         {
            _remoteScore = score;
            if (_remoteScore > _localScore)
            {
               _localScore = _remoteScore;
               scoreChanged = true;
            }
         }
         else if (score > _localScore)
         {
            _localScore = score;
            scoreChanged = true;
         }

         if (scoreChanged)
         {
            OnScoreChanged(source, score);
            // Init changes still reach OnScoreChanged, so subclasses can persist them, but only
            // local and remote changes notify GameCenter.
            if (source != DataSource.Init)
            {
               GameCenter.Instance.OnLeaderboardChanged(this, source);
            }
         }
      }

      protected internal virtual void OnLoadData() { }

      protected virtual void OnScoreChanged(DataSource source, long score) { }

      public override string ToString()
      {
         return string.Format("Leaderboard id={0} score={1} remoteScore={2}", Identifier, _localScore, _remoteScore);
      }
   }
}
