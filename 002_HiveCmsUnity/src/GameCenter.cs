/*
 * Acts as a static front over one platform game-center component and holds the shared achievement
 * and leaderboard collections. Run, or the obsolete Start, makes both collections read-only, lets
 * every object load its cached data, then calls StartImpl; the service counts as started only if
 * StartImpl returns without throwing. Synchronize runs at most one SyncRoutine coroutine at a
 * time. That routine waits for support and sign-in, requests remote data for collections not yet
 * loaded, submits objects that are not yet synchronized, then raises AfterSync and all queued
 * callbacks. Update restarts a sync when a timer runs out.
 */
using System.Collections;
using System.Collections.Generic;
using Hive.DSA;
using UnityEngine;

namespace Hive.GameCenter
{
    public abstract class GameCenter : MonoBehaviourWrapper
    {
        protected static GameCenter _instance = null;
        private static bool _started = false;

        public static event AchievementEventHandler AchievementChanged;
        public static event LeaderboardEventHandler LeaderboardChanged;

        public static event GameCenterEventHandler BeforeSync;
        public static event GameCenterEventHandler AfterSync;

        private static string UNIQUE_NAME = "HiveGameCenter";

        internal static GameCenter Instance
        {
            get
            {
                // The first access needs the foundation to be started and creates the
                // GameCenter_GooglePlay component; later accesses return that same object.
                if(_instance == null)
                {
                    HiveFoundation.AssertStarted();
                    _instance = FoundationBase.GetExtensionComponentInstance<GameCenter_GooglePlay>(UNIQUE_NAME);
                    // _instance is already assigned at this point, so the ShowsCompletionBanner
                    // setter's own call to Instance does not run this block again.
                    ShowsCompletionBanner = false;
                }

                return _instance;
            }
        }

        /// <summary>
        /// Reading this creates the instance if it does not exist yet.
        /// </summary>
        public static bool Supported => Instance.SupportedImpl;

        public static bool Started => _started;

        [System.ObsoleteAttribute("Start() is deprecated, please use AddGameCenter() in Hive Host Builder instead")]
        public static void Start()
        {
            // Returns at once only after a start that succeeded. If StartImpl threw, _started
            // stays false and a later call tries again.
            if(_started)
                return;

            Achievements.ReadOnly = true;
            Leaderboards.ReadOnly = true;

            Instance.InitializeGameCenterObjects();
            try
            {
                // Unlike Run, this keeps the current static collections and takes its settings
                // from AppProfile.
                Instance.StartImpl(AppProfile.Instance.GameCenter);
                _started = true;
            }
            catch(System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }


        internal static void Run(global::GameCenterExtension settings)
        {
            if(_started)
                return;

            // The static collections are replaced with the ones in settings, so the objects added
            // through AddGameCenter are the ones loaded and synced.
            Achievements = settings.Achievements;
            Leaderboards = settings.Leaderboards;

            Achievements.ReadOnly = true;
            Leaderboards.ReadOnly = true;

            Instance.InitializeGameCenterObjects();
            try
            {
                // An exception here is logged and not rethrown; the only sign of failure is that
                // Started stays false.
                Instance.StartImpl(settings);
                _started = true;
            }
            catch(System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }


        /// <summary>
        /// Each object loads its last cached value; for example, Achievement reads GameCenterCache
        /// by Identifier.
        /// </summary>
        private void InitializeGameCenterObjects()
        {
            foreach(GcAchievement achv in Achievements)
                achv.OnLoadData();

            foreach(GcLeaderboard lb in Leaderboards)
                lb.OnLoadData();
        }

        /// <summary>
        /// Returns true when the started flag equals value. On a mismatch it throws if throwError
        /// is set and returns false otherwise; for example, AssertStarted(true, true) before start
        /// throws the "before SDK has been started" message.
        /// </summary>
        internal static bool AssertStarted(bool value, bool throwError)
        {
            if(value == _started)
                return true;

            if(throwError)
            {
                throw new System.InvalidOperationException(
                _started
                ? $"It's not permitted to call this method after SDK has been started"
                : $"It's not permitted to call this method before SDK has been started");
            }

            return false;
        }

        protected internal virtual void OnAchievementChanged(GcAchievement achievement, DataSource source)
        {
            if(AchievementChanged != null)
                AchievementChanged(achievement, source);

            // Only a local change that leaves the achievement gained starts a sync, after 0.5 s.
            // Changes applied with any other source never start one.
            if(source == DataSource.Local && achievement.Gained)
                Synchronize(0.5f);
        }
        protected internal virtual void OnLeaderboardChanged(GcLeaderboard leaderboard, DataSource source)
        {
            if(LeaderboardChanged != null)
                LeaderboardChanged(leaderboard, source);
        }

        protected internal virtual void OnShowAchievementPopup(GcAchievement achievement)
        {
            //nothing to do
        }


        protected virtual void OnBeforeSync()
        {
            if(BeforeSync != null)
                BeforeSync(this, null);
        }

        protected virtual void OnAfterSync(GameCenterEventArgs args)
        {
            if(AfterSync != null)
                AfterSync(this, args);
        }
        /// <summary>
        /// Callbacks waiting for the running or the next sync result; InvokeSyncCallback clears
        /// this field.
        /// </summary>
        private static GameCenterEventHandler _syncCallback = null;
        /// <summary>
        /// Not null while SyncRoutine is running; SyncInProgress is based on this.
        /// </summary>
        private static Coroutine _syncRoutine = null;
        private static float _autosynchPeriod = 300f;
        /// <summary>
        /// Counts down in Update and is reset to AutosyncPeriod each time SyncRoutine starts.
        /// </summary>
        private static float _autosynchTimer = 0f;
        private static bool _enableAutosync = true;
        /// <summary>
        /// The loaded flags are set only after a successful request. While LoadAchievementsOnce or
        /// LoadLeaderboardsOnce is true, they stay set, and later syncs skip downloading that
        /// collection.
        /// </summary>
        private static bool _achievementsLoaded = false;
        private static bool _leaderboardsLoaded = false;
        private static bool _loadAchievementsOnce = true;
        private static bool _loadLeaderboardsOnce = true;
        /// <summary>
        /// All callbacks are combined into one multicast delegate, so two Synchronize calls made
        /// during one sync both get that sync's result; null is ignored.
        /// </summary>
        private static void AddSyncCallback(GameCenterEventHandler callback)
        {
            if(callback == null)
                return;

            if(_syncCallback == null)
                _syncCallback = callback;
            else
                _syncCallback += callback;
        }

        private static void InvokeSyncCallback(GameCenterEventArgs args)
        {
            // The field is cleared before invoking, so a callback that calls Synchronize or
            // ResetAllData is queued for a later round and is not run again in this one.
            var callback = _syncCallback;
            _syncCallback = null;

            if(callback != null)
                callback(Instance, args);
        }

        protected abstract LogLevel LogLevelImpl { get; set; }

        protected abstract bool SupportedImpl { get; }
        protected abstract void StartImpl(global::GameCenterExtension settings);

        protected abstract string PlayerNameImpl { get; }
        protected abstract bool AuthenticatedImpl { get; }
        protected abstract bool ShowsCompletionBannerImpl { get; set; }

        protected abstract void ShowAchievementsImpl(GameCenterEventHandler callback);
        protected abstract void ShowLeaderboardsImpl(GameCenterEventHandler callback);

        protected abstract IEnumerator RequestData(ISyncOperationContext context);
        protected abstract IEnumerator SubmitData(ISyncOperationContext context);

        protected abstract void ResetAllDataImpl();




        /// <summary>
        /// Uses an index and yields once per object, so a large collection is scanned across
        /// several frames.
        /// </summary>
        private IEnumerator SelectPendingObjects<TGcObj>(GameCenterObjectsCollection<TGcObj> inCollection, List<TGcObj> outCollection)
        where TGcObj : GcObject
        {
            for(int i = 0; i < inCollection.Count; i++)
            {
                TGcObj gcObj = inCollection[i];
                if(!gcObj.Synchronized)
                    outCollection.Add(gcObj);

                yield return null;
            }
        }

        private IEnumerator SyncRoutine(float predelay = 0f)
        {
            if(predelay > 0f)
                yield return new WaitForSeconds(predelay);

            // The autosync countdown is restarted here, so it is measured from the start of the
            // last sync.
            _autosynchTimer = AutosyncPeriod;

            // Checks again every 5 s for as long as the player is not authenticated. If support is
            // missing, the routine ends at once with NotSupported and neither BeforeSync nor
            // AfterSync is raised.
            while(!Supported || !AuthenticatedImpl)
            {
                if(!Supported)
                {
                    _syncRoutine = null;
                    InvokeSyncCallback(new GameCenterEventArgs(GameCenterResultCodes.NotSupported));
                    yield break;
                }

                yield return new WaitForSeconds(5f);
            }

            OnBeforeSync();

            // When the once flags are false, every sync downloads that collection again.
            if(!_loadAchievementsOnce)
                _achievementsLoaded = false;

            if(!_loadLeaderboardsOnce)
                _leaderboardsLoaded = false;

            var ctx = new SyncOperationContext();

            if(!_achievementsLoaded)
                ctx.Achievements.Collection = Achievements.ToArray();

            if(!_leaderboardsLoaded)
                ctx.Leaderboards.Collection = Leaderboards.ToArray();
            if(ctx.NeedToProcess)
                yield return new TryExecuteCoroutine(RequestData(ctx));

            // A collection counts as loaded only when its request reports
            // ProcessedSuccessfullyOrEmpty.
            if(!_achievementsLoaded)
                _achievementsLoaded = ctx.Achievements.ProcessedSuccessfullyOrEmpty;
            if(!_leaderboardsLoaded)
                _leaderboardsLoaded = ctx.Leaderboards.ProcessedSuccessfullyOrEmpty;

            // A new context is used so the request results are not carried into the submit step.
            ctx = new SyncOperationContext();

            // Nothing is submitted for a collection whose data has not been loaded yet.
            if(_achievementsLoaded)
            {
                var pending = new List<GcAchievement>(Achievements.Count);
                yield return SelectPendingObjects(Achievements, pending);
                ctx.Achievements.Collection = pending.ToArray();
            }

            if(_leaderboardsLoaded)
            {
                var pending = new List<GcLeaderboard>(Leaderboards.Count);
                yield return SelectPendingObjects(Leaderboards, pending);
                ctx.Leaderboards.Collection = pending.ToArray();
            }

            bool achievementsSubmitted = false;
            bool leaderboardsSubmitted = false;
            if(ctx.NeedToProcess)
                yield return new TryExecuteCoroutine(SubmitData(ctx));

            achievementsSubmitted = _achievementsLoaded && ctx.Achievements.ProcessedSuccessfullyOrEmpty;
            leaderboardsSubmitted = _leaderboardsLoaded && ctx.Leaderboards.ProcessedSuccessfullyOrEmpty;

            // The result is Ok only when both collections are loaded and both submits succeeded.
            // For example, if achievements succeed but the leaderboard request fails, the result
            // is Failed.
            var rc = ((_achievementsLoaded && _leaderboardsLoaded && achievementsSubmitted && leaderboardsSubmitted) ? GameCenterResultCodes.Ok : GameCenterResultCodes.Failed);

            // Cleared before the handlers run, so a handler that calls Synchronize starts a new
            // routine.
            _syncRoutine = null;

            var rc_args = new GameCenterEventArgs(rc);

            OnAfterSync(rc_args);
            InvokeSyncCallback(rc_args);
        }

        protected void Update()
        {
            // The timer starts at 0, so the first Update after start triggers a sync at once.
            // After that, syncs repeat every AutosyncPeriod seconds (300 by default), but only
            // while started, enabled and idle.
            if(Started && EnableAutosync && !SyncInProgress)
            {
                _autosynchTimer -= UnityEngine.Time.deltaTime;
                if(_autosynchTimer <= 0f)
                {
                    _autosynchTimer = AutosyncPeriod;
                    Synchronize(null);
                }
            }
        }


        /// <summary>
        /// Empty default collections; Run replaces them with the ones from settings.
        /// </summary>
        static AchievementsCollection _achievements = new AchievementsCollection();
        static LeaderboardsCollection _leaderboards = new LeaderboardsCollection();

        public static AchievementsCollection Achievements
        {
            get
            {
                return _achievements;
            }
            private set
            {
                _achievements = value;
            }
        }

        public static LeaderboardsCollection Leaderboards
        {
            get
            {
                return _leaderboards;
            }
            private set
            {
                _leaderboards = value;
            }
        }

        public static LogLevel LogLevel
        {
            get { return Instance.LogLevelImpl; }
            set { Instance.LogLevelImpl = value; }
        }

        public static bool LoadAchievementsOnce
        {
            get { return _loadAchievementsOnce; }
            set { _loadAchievementsOnce = value; }
        }
        public static bool LoadLeaderboardsOnce
        {
            get
            {
                return _loadLeaderboardsOnce;
            }
            set
            {
                _loadLeaderboardsOnce = value;
            }
        }

        public static float AutosyncPeriod
        {
            get
            {
                return _autosynchPeriod;
            }
            set
            {
                // Values below 10 seconds are raised to 10; for example, 5 becomes 10.
                if(value < 10f)
                    value = 10f;

                _autosynchPeriod = value;
            }
        }

        public static bool EnableAutosync
        {
            get
            {
                return _enableAutosync;
            }
            set
            {
                _enableAutosync = value;
            }
        }

        public static bool SyncInProgress => _syncRoutine != null;

        public static bool Authenticated
        {
            get { return Instance.AuthenticatedImpl; }
        }

        public static bool ShowsCompletionBanner
        {
            get
            {
                return Instance.ShowsCompletionBannerImpl;
            }
            set
            {
                Instance.ShowsCompletionBannerImpl = value;
            }
        }

        /// <summary>
        /// Throws InvalidOperationException if called before the service has started.
        /// </summary>
        public static void ShowAchievements(GameCenterEventHandler callback = null)
        {
            AssertStarted(true, true);
            Instance.ShowAchievementsImpl(callback);
        }

        public static void ShowLeaderboards(GameCenterEventHandler callback = null)
        {
            AssertStarted(true, true);
            Instance.ShowLeaderboardsImpl(callback);
        }

        public static void Synchronize(GameCenterEventHandler callback = null)
        {
            Synchronize(0f, callback);
        }

        public static void Synchronize(float predelay, GameCenterEventHandler callback = null)
        {
            AssertStarted(true, true);

            // The callback is registered even when a sync is already running, so it gets the
            // result of that sync and no second routine is started.
            AddSyncCallback(callback);
            if(SyncInProgress)
                return;

            _syncRoutine = Instance.StartCoroutine(Instance.SyncRoutine(predelay));

        }

        public static void ResetAllData()
        {
            AssertStarted(true, true);

            // During a sync the reset is put off until the sync's callbacks run. By then
            // _syncRoutine has been cleared, so the repeated call performs the reset.
            if(SyncInProgress)
            {
                AddSyncCallback((s, e) => ResetAllData());
                return;
            }

            // Local objects are reset first, then the platform data.
            foreach(GcAchievement achv in Achievements)
                achv.Reset();

            foreach(GcLeaderboard lb in Leaderboards)
                lb.Reset();

            Instance.ResetAllDataImpl();
        }
    }
}
