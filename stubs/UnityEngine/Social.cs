// Stand-in for the Unity engine: Social and UnityEngine.SocialPlatforms. The default platform has no
// service behind it: sign-in fails and reports fail.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get { return active ?? (active = new DefaultPlatform()); }
            set { active = value; }
        }

        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

        class DefaultPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public bool authenticated => false;
            /// <summary>
            /// Sign-in always reports failure here, whereas Unity's default local platform signs in
            /// a local user and reports success.
            /// </summary>
            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
            public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
            public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
            public void ShowLeaderboardUI() { }
            public void ShowAchievementsUI() { }
        }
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
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }
}
