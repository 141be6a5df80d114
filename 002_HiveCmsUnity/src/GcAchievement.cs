/*
 * Tracks one achievement in three linked forms: an integer value in the range MinValue..MaxValue,
 * a score from 0 to MaxScore (1000), and a progress fraction from 0 to 1. Private helpers convert
 * between these forms by linear scaling and flooring. The local score and value only ever rise,
 * except through Reset; a remote score is recorded as-is and lifts the local score when it is
 * higher. SetScore and SetValue call each other with the update flag off, so the chain ends
 * instead of recursing. Local value changes can show a milestone popup, and changes that are not
 * from init notify GameCenter.Instance.
 */
using UnityEngine;

namespace Hive.GameCenter
{
   public class GcAchievement : GcObject
   {
      public const int MaxScore = 1000;

      int _minValue;
      int _maxValue = 1;
      int _value;
      int _localScore;
      /// <summary>
      /// -1 marks that no remote score has been received; Synchronized stays false until a remote
      /// score arrives that equals the local score.
      /// </summary>
      int _remoteScore = -1;
      string _progressStatIdentifier;

      public GcAchievement(string identifier, int minValue, int maxValue, string progressStatIdentifier = null) : base(identifier)
      {
         _minValue = minValue;
         _maxValue = maxValue;
         _value = _minValue;
         _progressStatIdentifier = progressStatIdentifier;
      }

      /// <summary>
      /// _value is set to the minimum first so that InitializeValue, which only raises, starts from
      /// the bottom of the range.
      /// </summary>
      public GcAchievement(string identifier, int minValue, int maxValue, int value, string progressStatIdentifier = null) : base(identifier)
      {
         _minValue = minValue;
         _maxValue = maxValue;
         _value = _minValue;
         _progressStatIdentifier = progressStatIdentifier;
         InitializeValue(value);
      }

      public GcAchievement(string identifier, string progressStatIdentifier = null, int minValue = 0, int maxValue = 1, int value = 0) : base(identifier)
      {
         _minValue = minValue;
         _maxValue = maxValue;
         _value = _minValue;
         _progressStatIdentifier = progressStatIdentifier;
         InitializeValue(value);
      }

      public string Title { get; set; }
      public string Description { get; set; }
      public int ProgressionMilestone { get; set; }
      public string ProgressStatIdentifier { get { return _progressStatIdentifier ?? (Identifier + "_PROGRESS"); } }

      public bool Gained
      {
         // Gained only at the full score of 1000; the value MaxValue maps to exactly that score.
         get { return _localScore >= MaxScore; }
      }

      public override bool Synchronized
      {
         get { return _localScore == _remoteScore; }
      }

      public virtual void Reset()
      {
         _value = _minValue;
         _localScore = 0;
         _remoteScore = -1;
         OnValueChanged(DataSource.Init, _value);
      }

      #region Progress <-> Value <-> Score translation

      public int ProgressToScore(float progress)
      {
         if (progress <= 0)
         {
            return 0;
         }
         else if (progress >= 1)
         {
            return MaxScore;
         }

         return Mathf.FloorToInt((progress * MaxScore));
      }

      private float ScoreToProgress(int score)
      {
         if (score <= 0)
         {
            return 0;
         }
         else if (score >= MaxScore)
         {
            return 1;
         }

         return (float)score / (float)MaxScore;
      }

      public int ValueToScore(int value)
      {
         if (value <= _minValue)
         {
            return 0;
         }
         else if (value >= _maxValue)
         {
            return MaxScore;
         }

         // Example with range 0..4: value 1 gives 1/4*1000 = 250 and value 3 gives 750. The first
         // two branches also cover MinValue equal to MaxValue, so the division never sees a zero
         // range.
         return Mathf.FloorToInt((float)(value - _minValue) / (_maxValue - _minValue) * MaxScore);
      }

      private int ScoreToValue(int score)
      {
         if (score <= 0)
         {
            return _minValue;
         }
         else if (score >= MaxScore)
         {
            return _maxValue;
         }

         // Inverse of ValueToScore, with flooring: for range 0..4, score 250 gives 1, but score
         // 999 gives floor(3.996) = 3, so only a full score maps to MaxValue.
         return _minValue + Mathf.FloorToInt((float)score / (float)MaxScore * (_maxValue - _minValue));
      }

      private int ProgressToValue(float progress)
      {
         if (progress <= 0)
         {
            return _minValue;
         }
         else if (progress >= 1)
         {
            return _maxValue;
         }

         return _minValue + Mathf.FloorToInt(progress * (_maxValue - _minValue));
      }

      private float ValueToProgress(int value)
      {
         if (value <= _minValue)
         {
            return 0;
         }
         else if (value >= _maxValue)
         {
            return 1;
         }

         return (float)(value - _minValue) / (float)(_maxValue - _minValue);
      }
      #endregion

      #region Achievement score
      public int Score
      {
         get { return _localScore; }
         set { SetScore(DataSource.Local, value, true); }
      }

      public int RemoteScore { get { return _remoteScore; } }

      public void InitializeScore(int score)
      {
         GameCenter.AssertStarted(false, true);
         SetScore(DataSource.Init, score, true);
      }

      /// <summary>
      /// Clamps to 0..1000. A remote score is always stored as the remote score but changes the
      /// local score only when higher; local and init scores apply only when higher. With
      /// updateValue, the new score is also converted to a value, which SetValue treats as not
      /// needing a score update.
      /// </summary>
      internal void SetScore(DataSource source, int score, bool updateValue)
      {
         if (score > MaxScore)
         {
            score = MaxScore;
         }
         else if (score < 0)
         {
            score = 0;
         }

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
            if (updateValue)
            {
               SetValue(source, ScoreToValue(score), false);
            }
         }
      }

      protected virtual void OnScoreChanged(DataSource source, int score) { }
      #endregion

      #region Achievement value
      public int MinValue { get { return _minValue; } }
      public int MaxValue { get { return _maxValue; } }

      public int Value
      {
         get { return _value; }
         set { SetValue(DataSource.Local, value, true); }
      }

      public int RemoteValue { get { return ScoreToValue(_remoteScore); } }

      public void InitializeValue(int value)
      {
         GameCenter.AssertStarted(false, true);
         SetValue(DataSource.Init, value, true);
      }

      /// <summary>
      /// Clamps to MinValue..MaxValue and, like SetScore, only raises the value. For a remote
      /// value, the matching score is first recorded through SetScore as remote data.
      /// </summary>
      internal void SetValue(DataSource source, int value, bool updateScore)
      {
         if (value > _maxValue)
         {
            value = _maxValue;
         }
         else if (value < _minValue)
         {
            value = _minValue;
         }

         int oldValue = _value;
         bool valueChanged = false;

         if (source == DataSource.Remote)
         {
            SetScore(source, ValueToScore(value), false);
            if (value > _value)
            {
               _value = value;
               valueChanged = true;
            }
         }
         else if (value > _value)
         {
            _value = value;
            valueChanged = true;
         }

         if (valueChanged)
         {
            if (updateScore)
            {
               SetScore(source, ValueToScore(value), false);
            }

            if (source == DataSource.Local)
            {
               // Shows a popup each time a local change crosses a multiple of the milestone. With
               // milestone 5 and range 0..20, moving from 4 to 6 gives 4/5 = 0 and 6/5 = 1, so the
               // popup fires; moving from 6 to 9 does not. A milestone of 0 or less turns this
               // off, and one larger than the range is clamped to it.
               int actualMilestone = Mathf.Clamp(ProgressionMilestone, 0, _maxValue - _minValue);
               if (actualMilestone > 0 && (oldValue / actualMilestone) != (_value / actualMilestone))
               {
                  GameCenter.Instance.OnShowAchievementPopup(this);
               }
            }

            // Init changes update the score but raise no value events, so initializing does not
            // notify GameCenter.
            if (source != DataSource.Init)
            {
               OnValueChanged(source, value);
               GameCenter.Instance.OnAchievementChanged(this, source);
            }
         }
      }

      protected internal virtual void OnLoadData() { }

      protected virtual void OnValueChanged(DataSource source, int value) { }
      #endregion

      #region Achievement progress
      public float Progress
      {
         get { return ValueToProgress(_value); }
         // Progress is turned into a floored value, so with range 0..4, setting 0.6 stores value 2
         // and Progress then reads 0.5.
         set { SetValue(DataSource.Local, ProgressToValue(value), true); }
      }

      public float RemoteProgress { get { return ScoreToProgress(_remoteScore); } }

      public void InitializeProgress(float progress)
      {
         GameCenter.AssertStarted(false, true);
         SetValue(DataSource.Init, ProgressToValue(progress), true);
      }

      internal void SetProgress(DataSource source, float progress)
      {
         SetValue(source, ProgressToValue(progress), true);
      }
      #endregion

      #region Misc
      public override string ToString()
      {
         return string.Format("Achievement id={0} value={1} score={2} remoteScore={3} progress={4}", Identifier, _value, _localScore, _remoteScore, Progress);
      }
      #endregion
   }
}
