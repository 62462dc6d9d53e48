// Stand-in for the PriveLio framework (PriveLio): sends scores to the game centre's leaderboards.
// Nothing is sent here: each report is logged as what would be sent. A score reported while the
// game centre user is not signed in waits, and SyncLeaderBoard sends the waiting ones once the
// user is signed in (the setting social.signedIn, see Context.SocialPlatformBase).
using System;
using System.Collections.Generic;
using PriveLio.Context;
using UnityEngine;

namespace PriveLio
{
    public static class SocialInfoReporter
    {
        /// <summary>
        /// The best score waiting to be sent, by leaderboard id.
        /// </summary>
        static readonly Dictionary<string, long> waiting = new Dictionary<string, long>();

        static SocialInfoReporter()
        {
            Simulation.Cleared += () => waiting.Clear();
        }

        /// <summary>
        /// Reports a score to a leaderboard; the callback (may be null) gets whether it was sent.
        /// </summary>
        public static void ReportScore(long score, string leaderboardId, Action<bool> callback = null)
        {
            bool sent = SocialPlatformBase.SignedIn;
            if (sent)
            {
                Debug.Log("SocialInfoReporter: would send score " + score + " to " + leaderboardId);
            }
            else
            {
                long best;
                if (!waiting.TryGetValue(leaderboardId, out best) || score > best)
                    waiting[leaderboardId] = score;
                Debug.Log("SocialInfoReporter: not signed in, score " + score + " for " + leaderboardId + " waits");
            }
            if (callback != null)
                callback(sent);
        }

        /// <summary>
        /// Sends the scores that wait, if the user is signed in.
        /// </summary>
        public static void SyncLeaderBoard()
        {
            if (!SocialPlatformBase.SignedIn)
            {
                Debug.Log("SocialInfoReporter: not signed in, " + waiting.Count + " score(s) wait");
                return;
            }
            if (waiting.Count == 0)
            {
                Debug.Log("SocialInfoReporter: leaderboards in sync, nothing to send");
                return;
            }
            foreach (KeyValuePair<string, long> pair in waiting)
                Debug.Log("SocialInfoReporter: would send score " + pair.Value + " to " + pair.Key);
            waiting.Clear();
        }
    }
}
