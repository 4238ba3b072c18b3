// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): a local player, progress kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }
        bool completed { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string userName => authenticated ? "Player" : "";
            public void Authenticate(Action<bool> callback)
            {
                if (!authenticated) Engine.Output("Social: signed in");
                authenticated = true;
                callback?.Invoke(true);
            }
        }

        class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed => percentCompleted >= 100.0;
        }

        static readonly LocalUser user = new LocalUser();
        static readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public static ILocalUser localUser => user;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            // The score and board are ignored and only the sign-in state reaches the callback,
            // whereas Unity's Social.ReportScore sends the score to the active social platform.
            callback?.Invoke(user.authenticated);
        }

        public static void ReportProgress(string achievementID, double progressValue, Action<bool> callback)
        {
            if (user.authenticated && (!progress.TryGetValue(achievementID ?? "", out double p) || progressValue > p)) progress[achievementID ?? ""] = progressValue;
            callback?.Invoke(user.authenticated);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            IAchievement[] list = user.authenticated
                ? progress.Select(kv => (IAchievement)new Achievement { id = kv.Key, percentCompleted = kv.Value }).ToArray()
                : new IAchievement[0];
            callback?.Invoke(list);
        }

        public static void ShowAchievementsUI() => Engine.Output("Social: achievements UI");
        public static void ShowLeaderboardUI() => Engine.Output("Social: leaderboard UI");

        internal static void Reset()
        {
            user.authenticated = false;
            progress.Clear();
        }
    }
}
