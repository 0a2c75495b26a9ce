// Stands in for UnityEngine.Social and UnityEngine.SocialPlatforms(.GameCenter): one local player who signs in at once; progress and scores kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;
        public static ISocialPlatform Active { get { return active ?? (active = new Local()); } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
    }

    public class Local : ISocialPlatform
    {
        static readonly LocalUser user = new LocalUser();
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        public ILocalUser localUser { get { return user; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated) Achievements[achievementID] = Math.Max(progress, Achievements.GetValueOrDefault(achievementID));
            callback?.Invoke(user.authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated) Scores[board] = Math.Max(score, Scores.GetValueOrDefault(board));
            callback?.Invoke(user.authenticated);
        }

        public void ShowAchievementsUI() { Debug.Log("Achievements: " + string.Join(", ", Achievements.Keys)); }
        public void ShowLeaderboardUI() { Debug.Log("Leaderboards: " + string.Join(", ", Scores)); }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>
    /// This adds nothing to Local, so it shares Local's static user, achievements and scores; the
    /// real class talks to Game Center.
    /// </summary>
    public class GameCenterPlatform : Local { }
}
