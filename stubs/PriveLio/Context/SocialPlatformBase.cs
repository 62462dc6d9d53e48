// Stand-in for the PriveLio framework (PriveLio.Context): the game centre. Sign-in succeeds only
// when GAME_HOME/settings.txt says social.signedIn=true (the same setting as
// UnityEngine.Social.localUser), answering on the next frame; the leaderboard UI prints what the
// device would show.
using System;
using PriveLio.Unity;
using UnityEngine;

namespace PriveLio.Context
{
    /// <summary>
    /// Static members only. Abstract rather than static so that the global class in Context.cs can
    /// give it its short name (a class deriving from it).
    /// </summary>
    public abstract class SocialPlatformBase
    {
        /// <summary>
        /// The game's leaderboards, by the index the game reports to: 0 total score, 1 total stars,
        /// 2 best combo, 3 cleared levels.
        /// </summary>
        public static readonly Leaderboard[] leaderboards =
        {
            new Leaderboard("leaderboard.total_score"),
            new Leaderboard("leaderboard.total_star"),
            new Leaderboard("leaderboard.best_combo"),
            new Leaderboard("leaderboard.cleared_level"),
        };

        protected SocialPlatformBase()
        {
        }

        /// <summary>
        /// Whether the game centre user is signed in (the setting social.signedIn).
        /// </summary>
        internal static bool SignedIn
        {
            get { return Simulation.Setting("social.signedIn") == "true"; }
        }

        /// <summary>
        /// Signs the game centre user in; the callback (may be null) gets whether it succeeded.
        /// </summary>
        public static void Authenticate(Action<bool> callback)
        {
            bool success = SignedIn;
            Debug.Log("SocialPlatformBase: sign-in " + (success ? "succeeded" : "failed (social.signedIn is not true)"));
            if (callback != null)
                FrameworkDriver.Later(() => callback(success));
        }

        /// <summary>
        /// Shows the game centre's leaderboards.
        /// </summary>
        public static void ShowLeaderboardUI()
        {
            if (!SignedIn)
            {
                Simulation.Device("game centre: sign in to see the leaderboards");
                return;
            }
            Simulation.Device("game centre: leaderboards " + string.Join(", ", Array.ConvertAll(leaderboards, b => b.id)));
        }
    }
}
