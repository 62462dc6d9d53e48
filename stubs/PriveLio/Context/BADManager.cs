// Stand-in for the PriveLio framework (PriveLio.Context): the ad manager. No ad network can be had
// here: no banner is shown and a full-screen ad shows nothing, it is only logged and counted.
// Destroying the manager turns ads off for the rest of the run.
using System;
using UnityEngine;

namespace PriveLio.Context
{
    /// <summary>
    /// Static members only. Abstract rather than static so that the global class in Context.cs can
    /// give it its short name (a class deriving from it).
    /// </summary>
    public abstract class BADManager
    {
        static int impressions;
        static bool destroyed;

        static BADManager()
        {
            Simulation.Cleared += () =>
            {
                impressions = 0;
                destroyed = false;
            };
        }

        protected BADManager()
        {
        }

        /// <summary>
        /// How many ads were shown (asked for while ads were on) in this run.
        /// </summary>
        public static int TotalImpressionCount
        {
            get { return impressions; }
        }

        /// <summary>
        /// Shows the placement's full-screen ad: here nothing shows, the ad is logged and counted
        /// while ads are on. onClosed is called at once, as the ad is over.
        /// </summary>
        public static void ShowAd(string placement, bool fullScreen, Action onClosed = null)
        {
            if (destroyed)
            {
                Debug.Log("BADManager: ads are off, no ad for " + placement);
            }
            else
            {
                impressions++;
                Debug.Log("BADManager: ad " + placement + (fullScreen ? " (full screen)" : string.Empty) + " would show (impression " + impressions + ")");
            }
            if (onClosed != null)
                onClosed();
        }

        /// <summary>
        /// Tears the ad manager down: no more ads in this run.
        /// </summary>
        public static void DestroyAdManager()
        {
            destroyed = true;
            Debug.Log("BADManager: ad manager destroyed, ads are off");
        }
    }
}
