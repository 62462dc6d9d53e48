// Stand-in for the PriveLio framework (PriveLio.LocalAchievement): the registry of the game's
// achievements. A registered achievement that the saved game already meets becomes ACHIEVED; one
// still locked tracks (BeginTracking) until its state leaves LOCK. Achieved tells its listeners
// of each that becomes ACHIEVED.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio.LocalAchievement
{
    /// <summary>
    /// Static members only. Abstract rather than static so that the global class in LocalAchievement.cs can
    /// give it its short name (a class deriving from it).
    /// </summary>
    public abstract class AchievementManager
    {
        static readonly List<Achievement> achievements = new List<Achievement>();

        /// <summary>
        /// Raised when an achievement's state becomes ACHIEVED.
        /// </summary>
        public static event Action<Achievement> Achieved;

        static AchievementManager()
        {
            Simulation.Cleared += Forget;
        }

        protected AchievementManager()
        {
        }

        /// <summary>
        /// Every registered achievement, in registration order.
        /// </summary>
        public static Achievement[] Achievements
        {
            get { return achievements.ToArray(); }
        }

        /// <summary>
        /// Adds an achievement with its saved state. A second one with the same ID is ignored.
        /// </summary>
        public static void Register(Achievement achievement)
        {
            if (achievement == null)
            {
                Debug.LogError("AchievementManager.Register: no achievement");
                return;
            }
            if (GetAchievementWithID(achievement.ID) != null)
            {
                Debug.LogWarning("AchievementManager.Register: " + achievement.ID + " is already registered");
                return;
            }

            achievements.Add(achievement);

            if (achievement.State == STATE.LOCK && achievement.CheckAchieved())
                achievement.State = STATE.ACHIEVED;

            if (achievement.State == STATE.LOCK)
            {
                achievement.tracking = true;
                achievement.BeginTracking();
            }
        }

        /// <summary>
        /// The registered achievement with that ID, or null.
        /// </summary>
        public static Achievement GetAchievementWithID(string id)
        {
            foreach (Achievement achievement in achievements)
            {
                if (achievement.ID == id)
                    return achievement;
            }
            return null;
        }

        internal static void OnAchieved(Achievement achievement)
        {
            if (Achieved != null)
                Achieved(achievement);
        }

        static void Forget()
        {
            Achieved = null;
            foreach (Achievement achievement in achievements)
            {
                if (!achievement.tracking)
                    continue;
                achievement.tracking = false;
                try
                {
                    achievement.EndTracking();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            achievements.Clear();
        }
    }
}
