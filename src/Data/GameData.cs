using System;
using System.Text.Json.Serialization;
using DataBuilder;

namespace Data
{
    /// <summary>
    /// The player's progress that belongs to no theme or level: boosters unlocked, rating and fan
    /// letter answers, bests and popup counters. It has no data of its own in GameData.json; its
    /// record is saved under "GameData".
    /// </summary>
    public class GameData : Context<GameData.Record>
    {
        public class Record : DataBuilder.Record
        {
            /// <summary>
            /// The player liked the game's page.
            /// </summary>
            public bool Liked;
            /// <summary>
            /// The player went to rate the game.
            /// </summary>
            public bool Rated;
            /// <summary>
            /// Times the fan letter popup was shown.
            /// </summary>
            public int FanLetterExposeCount;
            public bool SentFanLetter;

            // Each booster is given once, when it is first unlocked.
            public bool LinerUnlocked;
            public bool BombUnlocked;
            public bool RainbowUnlocked;
            public bool HammerUnlocked;
            public bool MoveUnlocked;
            public bool TimeUnlocked;
            public bool CrossUnlocked;

            /// <summary>
            /// The longest combo ever made.
            /// </summary>
            public int BestCombo;
            /// <summary>
            /// Cleared levels last reported to the leaderboard.
            /// </summary>
            public int TotalClearedLevelCount;

            /// <summary>
            /// Times the ad-free offer was shown, in all.
            /// </summary>
            public int ADFreeTotalExposeCount;

            int adFreeDailyExposeCount;

            /// <summary>
            /// Times the ad-free offer was shown today (by the device's local date): it counts
            /// from 0 again on another day.
            /// </summary>
            public int ADFreeDailyExposeCount
            {
                get { return ADFreeDailyExposeDay == Today ? adFreeDailyExposeCount : 0; }
                set
                {
                    adFreeDailyExposeCount = value;
                    ADFreeDailyExposeDay = Today;
                }
            }

            /// <summary>
            /// The day (yyyy-MM-dd) that ADFreeDailyExposeCount counts; read after the count, so
            /// that a loaded record keeps its own day.
            /// </summary>
            [JsonPropertyOrder(1)]
            public string ADFreeDailyExposeDay;

            static string Today
            {
                get { return DateTime.Now.ToString("yyyy-MM-dd"); }
            }
        }

        public override string ContextKey
        {
            get { return "GameData"; }
        }
    }
}
