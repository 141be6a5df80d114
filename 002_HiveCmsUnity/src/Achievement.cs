/*
 * Keeps an achievement's integer value in one of two stores. If a key path was given to the
 * obsolete constructor, the value lives in PlayerData under that path. Otherwise it lives in
 * GameCenterCache under Identifier. The keyed constructor reads its starting value at once, while
 * the other constructors leave loading to OnLoadData. Each value change is written to the store
 * chosen by _key, and only then passed to the base class.
 */
using System;

namespace Hive.GameCenter
{
    public class Achievement : GcAchievement
    {
        string _key;
        [Obsolete("This constructor uses PlayerData to store achievement progress, but PlayerData is deprecated. Use this only to ensure compatibility with old projects!")]
        public Achievement(string keyName, string identifier, int minValue, int maxValue, string progressStatIdentifier = null)
        : base(identifier, minValue, maxValue, progressStatIdentifier)
        {
#pragma warning disable 0618
            // An empty key is rejected as well as null, because an empty _key would later send
            // writes to GameCenterCache instead of PlayerData.
            if(String.IsNullOrEmpty(keyName))
                throw new ArgumentNullException("keyName");
            _key = keyName;

            // The value is read here, during construction, so PlayerData.Instance and its Data
            // must already be set when this constructor runs.
            int value = PlayerData.Instance.Data.OptInt32FromPath(_key);
            InitializeValue(value);
#pragma warning restore 0618
        }

        public Achievement(string identifier, int minValue, int maxValue, string progressStatIdentifier = null)
            : base(identifier, minValue, maxValue, progressStatIdentifier)
        {
        }

        public Achievement(string identifier, int maxValue, string progressStatIdentifier = null)
            : base(identifier, 0, maxValue, progressStatIdentifier)
        {
        }

        protected internal override void OnLoadData()
        {
            int value = HiveHostDataSegmentSingleton<GameCenterCache>.Instance.GetAchievementValue(Identifier);
            InitializeValue(value);
        }

        protected override void OnValueChanged(DataSource source, int value)
        {
#pragma warning disable 0618
            if(String.IsNullOrEmpty(_key))
                HiveHostDataSegmentSingleton<GameCenterCache>.Instance.SetAchievementValue(Identifier, value);
            else
            {
                PlayerData.Instance.Data.SetInt32ToPath(_key, value);
                // This only marks PlayerData as needing a save; the write to storage happens
                // elsewhere.
                PlayerData.Instance.SetDirty();
            }
#pragma warning restore 0618

            // The base class is called last, after the new value is already stored.
            base.OnValueChanged(source, value);
        }

        /// <summary>
        /// Null for achievements built without a key path.
        /// </summary>
        public string NodePath => _key;
    }
}
