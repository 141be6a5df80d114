/*
 * App-profile settings for the game center. It holds a serialized toggle shown only for iOS
 * profiles, plus achievement and leaderboard collections that each instance creates for itself and
 * that are left out of serialization.
 */
using System;
using Hive;
using Hive.Application;
using Hive.GameCenter;
using UnityEngine;

#pragma warning disable 0618

[Serializable]
public sealed class GameCenterExtension : AppProfileExtension
{
    [NonSerialized]
    private LeaderboardsCollection _leaderboards = new LeaderboardsCollection();
    [NonSerialized]
    private AchievementsCollection _achievements = new AchievementsCollection();

    [ToggleLeft("Enable support for GameCenter Groups")]
    [AppProfileFilter(ProfileType = typeof(IosAppProfile))]
    public bool FindBySuffix;

    public override bool CanDisable
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// These collections are not stored with the profile; they are filled at runtime, for example
    /// by AddGameCenter.
    /// </summary>
    public LeaderboardsCollection Leaderboards
    {
        get
        {
            return _leaderboards;
        }
    }

    public AchievementsCollection Achievements
    {
        get
        {
            return _achievements;
        }
    }
}
