// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): the active Social platform. Sign-in
// succeeds (fails under STUBS_OFFLINE=1); reported scores and achievements are kept and shown by the UIs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform instance;

        readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        bool signedIn;

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        internal static void Reset() { instance = null; }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;

        public bool authenticated => signedIn;

        public void Authenticate(Action<bool> callback)
        {
            signedIn = !OutsideServices.Offline;
            if (signedIn) Console.WriteLine("[playgames] signed in");
            callback?.Invoke(signedIn);
        }

        public void SignOut()
        {
            if (signedIn) Console.WriteLine("[playgames] signed out");
            signedIn = false;
        }

        bool Online => signedIn && !OutsideServices.Offline;

        /// <summary>
        /// Any board id is accepted here, and only a higher score replaces the kept one, while the
        /// real service refuses leaderboard ids not set up for the game.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Online && (!bestScores.TryGetValue(board, out long best) || score > best))
                bestScores[board] = score;
            callback?.Invoke(Online);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (Online)
            {
                achievements.TryGetValue(achievementID, out double before);
                achievements[achievementID] = Math.Max(before, progress);
                if (before < 100 && progress >= 100)
                    Console.WriteLine("[playgames] achievement unlocked " + achievementID);
            }
            callback?.Invoke(Online);
        }

        public void ShowLeaderboardUI()
        {
            if (!Online) return;
            Console.WriteLine("[playgames] leaderboards: " + (bestScores.Count == 0 ? "no scores"
                : string.Join(", ", bestScores.Select(p => p.Key + " " + p.Value))));
        }

        public void ShowAchievementsUI()
        {
            if (!Online) return;
            Console.WriteLine("[playgames] achievements: " + (achievements.Count == 0 ? "none"
                : string.Join(", ", achievements.Select(p => p.Key + " " + p.Value.ToString(CultureInfo.InvariantCulture) + "%"))));
        }
    }
}
