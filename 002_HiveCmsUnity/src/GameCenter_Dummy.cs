/*
 * A game-center backend that does nothing and reports itself as unsupported and not signed in. Its
 * request and submit steps mark both collections NotSupported and return no enumerator. Its show
 * methods report NotSupported through the callback when one is given. Writes to the log level and
 * banner settings are ignored.
 */
using System.Collections;

namespace Hive.GameCenter
{
    class GameCenter_Dummy : GameCenter
    {
        protected override LogLevel LogLevelImpl { get => LogLevel.None; set { } }

        /// <summary>
        /// If this object is the active instance, SyncRoutine reads false here and ends with
        /// NotSupported before RequestData or SubmitData are ever called.
        /// </summary>
        protected override bool SupportedImpl => false;
        protected override bool AuthenticatedImpl => false;
        protected override bool ShowsCompletionBannerImpl { get => false; set { } }

        protected override string PlayerNameImpl => string.Empty;

        protected override void StartImpl(global::GameCenterExtension settings)
        {
        }

        protected override IEnumerator RequestData(ISyncOperationContext context)
        {
            context.Achievements.ProcessingResult = GameCenterResultCodes.NotSupported;
            context.Leaderboards.ProcessingResult = GameCenterResultCodes.NotSupported;

            return null;
        }
        protected override IEnumerator SubmitData(ISyncOperationContext context)
        {
            context.Achievements.ProcessingResult = GameCenterResultCodes.NotSupported;
            context.Leaderboards.ProcessingResult = GameCenterResultCodes.NotSupported;

            return null;
        }

        protected override void ShowAchievementsImpl(GameCenterEventHandler callback)
        {
            if(callback != null)
                callback(this, new GameCenterEventArgs(GameCenterResultCodes.NotSupported));
        }

        protected override void ShowLeaderboardsImpl(GameCenterEventHandler callback)
        {
            if(callback != null)
                callback(this, new GameCenterEventArgs(GameCenterResultCodes.NotSupported));
        }

        protected override void ResetAllDataImpl()
        {
        }
    }
}
