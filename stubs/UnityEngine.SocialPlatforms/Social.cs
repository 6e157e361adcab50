// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): sign-in, scores kept per board, a printed board.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public static class SocialStandIn
    {
        public static string ActivePlatform;
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        public static int LeaderboardShows;
        internal static bool authenticated;

        static SocialStandIn()
        {
            Engine.Resetting += () =>
            {
                ActivePlatform = null;
                Scores.Clear();
                LeaderboardShows = 0;
                authenticated = false;
            };
        }
    }

    sealed class LocalUser : ILocalUser
    {
        public bool authenticated { get { return SocialStandIn.authenticated; } }

        public void Authenticate(Action<bool> callback)
        {
            SdkLoop.Later(() =>
            {
                bool ok = SocialStandIn.ActivePlatform != null;
                SocialStandIn.authenticated |= ok;
                Console.WriteLine("[Social] sign-in " + (ok ? "succeeded" : "failed"));
                if (callback != null)
                {
                    callback(ok);
                }
            }, 3);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly ILocalUser s_LocalUser = new LocalUser();

        public static ILocalUser localUser { get { return s_LocalUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = SocialStandIn.authenticated && board != null;
            if (ok)
            {
                long best;
                // Keeps only the highest score reported for each board, in memory; Unity hands
                // each score to the active social platform.
                if (!SocialStandIn.Scores.TryGetValue(board, out best) || score > best)
                {
                    SocialStandIn.Scores[board] = score;
                }
            }
            SdkLoop.Later(() => callback?.Invoke(ok));
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = SocialStandIn.authenticated && achievementID != null;
            SdkLoop.Later(() => callback?.Invoke(ok));
        }

        public static void ShowLeaderboardUI()
        {
            if (!SocialStandIn.authenticated)
            {
                return;
            }
            SocialStandIn.LeaderboardShows++;
            // Prints the stored scores to the console rather than opening the platform's
            // leaderboard view as Unity does.
            Console.WriteLine("[Social] leaderboards (" + SocialStandIn.ActivePlatform + "):");
            foreach (var kv in SocialStandIn.Scores)
            {
                Console.WriteLine("  " + kv.Key + ": " + kv.Value);
            }
        }
    }
}
