/*
 * Turns the callback-based native calls of a mobile platform into coroutine steps for data sync.
 * RequestData and SubmitData each handle achievements first and leaderboards second, and skip any
 * part whose NeedToProcess is false. Each step starts the native call, yields one frame at a time
 * until its callback fires, then stores the reported result code in ProcessingResult. Subclasses
 * supply the four Impl methods and must invoke the given callback for every request, otherwise the
 * coroutine keeps yielding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Hive.GameCenter
{
   public abstract class GameCenterMobile : GameCenter
   {
      protected abstract void LoadAchievementsImpl(GcAchievement[] achievements, GameCenterEventHandler callback);
      protected abstract void SubmitAchievementsImpl(GcAchievement[] achievements, GameCenterEventHandler callback);
      protected abstract void LoadLeaderboardsImpl(GcLeaderboard[] leaderboards, GameCenterEventHandler callback);
      protected abstract void SubmitLeaderboardsImpl(GcLeaderboard[] leaderboards, GameCenterEventHandler callback);

      protected override IEnumerator RequestData(ISyncOperationContext context)
      {
         if (context.Achievements.NeedToProcess)
         {
            bool finished = false;
            GameCenterEventArgs args = null;
            // The lambda captures finished and args, so the native side may call back on a later
            // frame; the loop below polls finished once per frame.
            LoadAchievementsImpl(context.Achievements.Collection, (sender, e) =>
            {
               args = e;
               finished = true;
            });

            while (!finished) { yield return null; }

            // A callback with null event args is recorded as UnknownException.
            context.Achievements.ProcessingResult = args != null ? args.ResultCode : GameCenterResultCodes.UnknownException;
         }

         if (context.Leaderboards.NeedToProcess)
         {
            bool finished = false;
            GameCenterEventArgs args = null;
            LoadLeaderboardsImpl(context.Leaderboards.Collection, (sender, e) =>
            {
               args = e;
               finished = true;
            });

            while (!finished) { yield return null; }

            context.Leaderboards.ProcessingResult = args != null ? args.ResultCode : GameCenterResultCodes.UnknownException;
         }
      }

      /// <summary>
      /// Same sequence as RequestData with the submit calls; the leaderboard step runs even when
      /// the achievement step failed, since only NeedToProcess is checked.
      /// </summary>
      protected override IEnumerator SubmitData(ISyncOperationContext context)
      {
         if (context.Achievements.NeedToProcess)
         {
            bool finished = false;
            GameCenterEventArgs args = null;
            SubmitAchievementsImpl(context.Achievements.Collection, (sender, e) =>
            {
               args = e;
               finished = true;
            });

            while (!finished) { yield return null; }

            context.Achievements.ProcessingResult = args != null ? args.ResultCode : GameCenterResultCodes.UnknownException;
         }

         if (context.Leaderboards.NeedToProcess)
         {
            bool finished = false;
            GameCenterEventArgs args = null;
            SubmitLeaderboardsImpl(context.Leaderboards.Collection, (sender, e) =>
            {
               args = e;
               finished = true;
            });

            while (!finished) { yield return null; }

            context.Leaderboards.ProcessingResult = args != null ? args.ResultCode : GameCenterResultCodes.UnknownException;
         }
      }
   }
}
