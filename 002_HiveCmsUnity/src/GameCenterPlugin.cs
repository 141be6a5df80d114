/*
 * Adds the game center to a host builder as a plugin whose Run starts GameCenter with the given
 * settings. Every AddGameCenter overload ends in the one that takes settings. The first two
 * overloads first fill the shared AppProfile GameCenter settings, so the objects they add go into
 * those same collections.
 */
using System.Collections.Generic;

namespace Hive.GameCenter
{
    /// <summary>
    /// For internal using only. Do not use it directly.
    /// </summary>
    internal class GameCenterPlugin : IHivePlugin
    {
        readonly global::GameCenterExtension _settings;

        public GameCenterPlugin(global::GameCenterExtension settings)
        {
            _settings = settings;
        }

        public string Name => "GameCenter";

        public void Run()
        {
            // Does nothing if GameCenter has already started successfully.
            GameCenter.Run(_settings);
        }
    }

    public static class GameCenterPluginExtension
    {
        public static IHiveHostBuilder AddGameCenter(this IHiveHostBuilder builder,
            IEnumerable<GcAchievement> achievements = null,
            IEnumerable<GcLeaderboard> leaderboards = null)
        {
            global::GameCenterExtension settings = global::AppProfile.Instance.GameCenter;

            // A null list leaves the profile's collections unchanged.
            if(achievements != null)
            {
                foreach(GcAchievement achievement in achievements)
                    settings.Achievements.Add(achievement);
            }

            if(leaderboards != null)
            {
                foreach(GcLeaderboard leaderboard in leaderboards)
                    settings.Leaderboards.Add(leaderboard);
            }

            return AddGameCenter(builder, settings);
        }

        public static IHiveHostBuilder AddGameCenter(this IHiveHostBuilder builder,
            System.Action<global::GameCenterExtension> setup)
        {
            global::GameCenterExtension settings = global::AppProfile.Instance.GameCenter;

            // A null setup passes the profile settings on unchanged.
            if(setup != null)
                setup(settings);

            return AddGameCenter(builder, settings);
        }

        public static IHiveHostBuilder AddGameCenter(this IHiveHostBuilder builder, global::GameCenterExtension settings)
        {
            return builder.AddPlugin(new GameCenterPlugin(settings));
        }
    }
}
