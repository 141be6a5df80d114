/*
 * Bridges game center calls to a Java plugin on Android through AndroidJavaClass static calls and
 * an AndroidJavaProxy listener. StartImpl must run first: it creates the native class handle,
 * registers the listener and starts the plugin, and most later members use that handle. Load and
 * submit calls get a request id back from Java and park their callback in a static dictionary
 * under that id. When the listener receives the JSON reply, the id inside it selects and removes
 * the pending request, returned scores are applied to the shared collections as remote data, and
 * the callback then runs. Achievement and leaderboard views share one pending-callback slot, which
 * is released when the native view reports that it closed.
 */
using Hive.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Hive.GameCenter
{
   internal class GameCenter_GooglePlay : GameCenterMobile
   {
      #region Json parsing

      /// <summary>
      /// These are the keys of the JSON replies from the Java side; the request id under rId, not
      /// the reqId argument of the listener methods, selects the pending request.
      /// </summary>
      private const string JSON_KEY_REQUEST_ID = "rId";
      private const string JSON_KEY_RESULT_CODE = "rc";
      private const string JSON_KEY_DATA = "data";
      private const string JSON_KEY_OBJECT_ID = "oId";
      private const string JSON_KEY_OBJECT_VALUE = "oVal";
      private const string JSON_KEY_OBJECT_MAXVALUE = "oMaxVal";
      private const string JSON_KEY_TIMESTAMP = "ts";
      private const string JSON_KEY_RANK = "rank";
      #endregion

      #region Result codes

      private const int RESULT_CODE_OK = 0;
      private const int RESULT_CODE_FAILED = 1;
      private const int RESULT_CODE_BUSY = 2;
      // Not connected to Google Play services
      private const int RESULT_CODE_NOT_CONNECTED = -100;
      private const int RESULT_CODE_INTERNAL_EXCEPTION = -101;

      /// <summary>
      /// Maps native codes to GameCenterResultCodes; RESULT_CODE_INTERNAL_EXCEPTION (-101) and any
      /// other unlisted code become UnknownException.
      /// </summary>
      private static GameCenterResultCodes GetResultCode(int nativeResultCode)
      {
         switch (nativeResultCode)
         {
            case RESULT_CODE_OK: return GameCenterResultCodes.Ok;
            case RESULT_CODE_BUSY: return GameCenterResultCodes.Busy;
            case RESULT_CODE_NOT_CONNECTED: return GameCenterResultCodes.NotAuthenticatedException;
            case RESULT_CODE_FAILED: return GameCenterResultCodes.Failed;
            default: return GameCenterResultCodes.UnknownException;
         }
      }
      #endregion

      #region Native callbacks

      private static GameCenterEventHandler _showViewCallback = null;
      private static AndroidJavaClass _nativeClass = null;

      /// <summary>
      /// A null reply gives UnknownException, and a reply without rc is read as RESULT_CODE_FAILED
      /// and so becomes Failed. The error text is always null.
      /// </summary>
      private static GameCenterEventArgs CreateEventArgs(JsonNode json)
      {
         GameCenterResultCodes resultCode = GameCenterResultCodes.UnknownException;
         string error = null;

         if (json != null)
         {
            resultCode = GetResultCode(json.OptInt32(JSON_KEY_RESULT_CODE, RESULT_CODE_FAILED));
         }

         return new GameCenterEventArgs(resultCode, error);
      }

      /// <summary>
      /// Java-side listener proxy: the method names and signatures must match the Java interface,
      /// since the bridge calls them by name. Load and submit replies of one kind share one
      /// handler, because both carry scores in the same format.
      /// </summary>
      private class GameCenterListener : AndroidJavaProxy
      {
         public GameCenterListener() : base("org.hive.gamecenter.googleplay.GameCenterListener")
         {
         }

         public void onConnectionStateChanged(int resultCode)
         {
         }

         public void onClosedAchievementsView(int reqId, int resultCode)
         {
            OnClosedNativeView(reqId, resultCode);
         }

         public void onClosedLeaderboardsView(int reqId, int resultCode)
         {
            OnClosedNativeView(reqId, resultCode);
         }

         public void onLoadAchievementsResult(int reqId, String json)
         {
            UpdateAchievements(reqId, json);
         }

         public void onSubmitAchievementsResult(int reqId, String json)
         {
            UpdateAchievements(reqId, json);
         }

         public void onLoadLeaderboardsResult(int reqId, String json)
         {
            UpdateLeaderboards(reqId, json);
         }

         public void onSubmitLeaderboardsResult(int reqId, String json)
         {
            UpdateLeaderboards(reqId, json);
         }
      }

      /// <summary>
      /// The slot is cleared before the callback runs, so the callback can open another view
      /// without getting Busy.
      /// </summary>
      private static void OnClosedNativeView(int requestId, int resultCode)
      {
         if (_showViewCallback != null)
         {
            GameCenterEventHandler callback = _showViewCallback;
            _showViewCallback = null;
            callback(_instance, new GameCenterEventArgs(GetResultCode(resultCode), null));
         }
      }

      #endregion

      #region Requests

      /// <summary>
      /// Pending load and submit requests are keyed by the id the Java call returned; each entry is
      /// removed when its reply is matched.
      /// </summary>
      private static Dictionary<int, Request> _requests = new Dictionary<int, Request>();

      private class Request
      {
         public int RequestId;
         public GameCenterEventHandler Callback;
      }

      /// <summary>
      /// Returns false, leaving req null, for an empty message or for a reply whose rId is missing
      /// (read as -1) or not pending; the caller then drops the reply and no callback runs. A
      /// matched request is removed, so a repeated reply is ignored.
      /// </summary>
      private static bool ParseResponse(String msg, out JsonNode json, out Request req)
      {
         req = null;
         json = null;

         if (String.IsNullOrEmpty(msg))
         {
            return false;
         }

         json = JsonNode.ParseJsonString(msg);
         int reqId = json.OptInt32(JSON_KEY_REQUEST_ID, -1);
         if (reqId >= 0 && _requests.TryGetValue(reqId, out req))
         {
            _requests.Remove(reqId);
            return true;
         }

         return false;
      }

      private static Request AddRequest(int reqId, GameCenterEventHandler callback)
      {
         Request request = new Request();
         request.RequestId = reqId;
         request.Callback = callback;

         // Dictionary.Add throws ArgumentException if the same id is still pending.
         _requests.Add(request.RequestId, request);

         return request;
      }
      #endregion

      protected override bool SupportedImpl
      {
         get { return true; }
      }

      /// <summary>
      /// Each access opens the Java Log class and disposes the handle through using. The native int
      /// level is cast directly to LogLevel, so both sides must use the same numbering.
      /// </summary>
      protected override LogLevel LogLevelImpl
      {
         get
         {
            using (AndroidJavaClass loggerCls = new AndroidJavaClass("org.hive.gamecenter.googleplay.Log"))
            {
               return (LogLevel)loggerCls.CallStatic<int>("getLevel");
            }
         }
         set
         {
            using (AndroidJavaClass loggerCls = new AndroidJavaClass("org.hive.gamecenter.googleplay.Log"))
            {
               loggerCls.CallStatic("setLevel", (int)value);
            }
         }
      }

      protected override void StartImpl(GameCenterExtension settings)
      {
         _nativeClass = new AndroidJavaClass("org.hive.gamecenter.googleplay.GameCenter");
         _nativeClass.CallStatic("setListener", new GameCenterListener());
         _nativeClass.CallStatic("start");
      }

      public void SignOut()
      {
         if (_nativeClass != null)
         {
            _nativeClass.CallStatic("signOut");
         }
      }

      /// <summary>
      /// These getters need StartImpl to have set _nativeClass; unlike SignOut, they do not check
      /// it for null.
      /// </summary>
      protected override bool AuthenticatedImpl
      {
         get { return _nativeClass.CallStatic<bool>("isConnected"); }
      }

      protected override String PlayerNameImpl
      {
         get { return _nativeClass.CallStatic<String>("getPlayerNickname"); }
      }

      /// <summary>
      /// Always reports true; assigned values are ignored.
      /// </summary>
      protected override bool ShowsCompletionBannerImpl
      {
         get { return true; }
         set { }
      }

      /// <summary>
      /// Only one native view can be pending: a second request while the slot is taken is answered
      /// at once with Busy. A null callback leaves the slot empty, so that view does not block
      /// later requests.
      /// </summary>
      protected override void ShowAchievementsImpl(GameCenterEventHandler callback)
      {
         if (_showViewCallback != null)
         {
            if (callback != null) { callback(this, new GameCenterEventArgs(GameCenterResultCodes.Busy, null)); }
            return;
         }

         _showViewCallback = callback;
         _nativeClass.CallStatic<int>("showAchievements");
      }

      protected override void ShowLeaderboardsImpl(GameCenterEventHandler callback)
      {
         if (_showViewCallback != null)
         {
            if (callback != null) { callback(this, new GameCenterEventArgs(GameCenterResultCodes.Busy, null)); }
            return;
         }

         _showViewCallback = callback;
         _nativeClass.CallStatic<int>("showLeaderboards");
      }

      protected override void LoadAchievementsImpl(GcAchievement[] achievements, GameCenterEventHandler callback)
      {
         int reqId = _nativeClass.CallStatic<int>("loadAchievements");
         AddRequest(reqId, callback);
      }

      /// <summary>
      /// Builds parallel arrays for the Java method, where ids[i] and scores[i] describe the same
      /// achievement.
      /// </summary>
      protected override void SubmitAchievementsImpl(GcAchievement[] achievements, GameCenterEventHandler callback)
      {
         int len = achievements.Length;
         string[] ids = new string[len];
         int[] scores = new int[len];
         for (var i = 0; i < len; ++i)
         {
            ids[i] = achievements[i].Identifier;
            scores[i] = achievements[i].Score;
         }

         int reqId = _nativeClass.CallStatic<int>("submitAchievements", new object[] { ids, scores });
         AddRequest(reqId, callback);
      }

      /// <summary>
      /// Applies a reply to achievements: on success, each data entry with a non-empty oId that is
      /// found in the Achievements collection gets its oVal as a remote score. SetScore clamps that
      /// score to 0..1000 and carries it into the value. Unknown ids are skipped, and on failure
      /// nothing is applied but the callback still gets the result code.
      /// </summary>
      private static void UpdateAchievements(int requestId, String message)
      {
         JsonNode json;
         Request request;
         if (!ParseResponse(message, out json, out request))
         {
            return;
         }

         GameCenterEventArgs e = CreateEventArgs(json);
         JsonArray dataArray = json.OptArray(JSON_KEY_DATA);

         if (e.Succeeded && dataArray != null)
         {
            for (int i = 0; i < dataArray.Count; ++i)
            {
               string identifier = dataArray[i].OptString(JSON_KEY_OBJECT_ID, null);
               if (!String.IsNullOrEmpty(identifier))
               {
                  int score = dataArray[i].OptInt32(JSON_KEY_OBJECT_VALUE);
                  GcAchievement item = GameCenter.Achievements.Find(identifier);
                  if (item != null)
                  {
                     item.SetScore(DataSource.Remote, score, true);
                  }
               }
            }
         }

         if (request.Callback != null) { request.Callback(_instance, e); }
      }

      protected override void LoadLeaderboardsImpl(GcLeaderboard[] leaderboards, GameCenterEventHandler callback)
      {
         int len = leaderboards.Length;
         string[] ids = new string[len];
         for (var i = 0; i < len; ++i)
         {
            ids[i] = leaderboards[i].Identifier;
         }

         // The array goes inside an explicit object[] so it is passed as one argument; a lone
         // string[] would be taken as the params array itself and split into separate strings.
         int reqId = _nativeClass.CallStatic<int>("loadLeaderboards", new object[] { ids });
         AddRequest(reqId, callback);
      }

      protected override void SubmitLeaderboardsImpl(GcLeaderboard[] leaderboards, GameCenterEventHandler callback)
      {
         int len = leaderboards.Length;
         string[] ids = new string[len];
         long[] scores = new long[len];
         for (var i = 0; i < len; ++i)
         {
            ids[i] = leaderboards[i].Identifier;
            scores[i] = leaderboards[i].Score;
         }

         int reqId = _nativeClass.CallStatic<int>("submitLeaderboards", new object[] { ids, scores });
         AddRequest(reqId, callback);
      }

      /// <summary>
      /// Same flow as UpdateAchievements, but for leaderboards, with 64-bit scores passed to
      /// SetScore unclamped.
      /// </summary>
      private static void UpdateLeaderboards(int requestId, String message)
      {
         JsonNode json;
         Request request;
         if (!ParseResponse(message, out json, out request))
         {
            return;
         }

         GameCenterEventArgs e = CreateEventArgs(json);
         JsonArray dataArray = json.OptArray(JSON_KEY_DATA);
         if (e.Succeeded && dataArray != null)
         {
            for (int i = 0; i < dataArray.Count; ++i)
            {
               string identifier = dataArray[i].OptString(JSON_KEY_OBJECT_ID, null);
               if (!String.IsNullOrEmpty(identifier))
               {
                  long score = dataArray[i].OptInt64(JSON_KEY_OBJECT_VALUE);
                  GcLeaderboard item = GameCenter.Leaderboards.Find(identifier);
                  if (item != null)
                  {
                     item.SetScore(DataSource.Remote, score);
                  }
               }
            }
         }

         if (request.Callback != null) { request.Callback(_instance, e); }
      }

      protected override void ResetAllDataImpl()
      {
         Debug.Log("ResetAllData method is not implemented for Android");
      }
   }
}
