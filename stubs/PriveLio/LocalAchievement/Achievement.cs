// Stand-in for the PriveLio framework (PriveLio.LocalAchievement): the base of the game's
// achievements (missions). The state is kept in PlayerPrefs under Key; taking the reward
// (REWARDED) pays RewardCount coins into the Wallet.
using UnityEngine;

namespace PriveLio.LocalAchievement
{
    public abstract class Achievement : global::LocalAchievement.Achievement
    {
        /// <summary>
        /// Its place in the mission list; the game's boot sets it when it registers.
        /// </summary>
        public int index;

        /// <summary>
        /// The mission list's group (header) it belongs to; the game's boot sets it.
        /// </summary>
        public int groupIndex;

        /// <summary>
        /// True while AchievementManager has it tracking (BeginTracking called, EndTracking not yet).
        /// </summary>
        internal bool tracking;

        public abstract string ID { get; }
        public abstract string Title { get; }
        public abstract string Description { get; }

        /// <summary>
        /// Coins paid when the state becomes REWARDED.
        /// </summary>
        public abstract int RewardCount { get; }

        /// <summary>
        /// Whether the saved game already meets it; checked when it is registered.
        /// </summary>
        protected virtual bool IsAchieved
        {
            get { return false; }
        }

        internal bool CheckAchieved()
        {
            return IsAchieved;
        }

        /// <summary>
        /// Starts listening for what achieves it; called while it is locked.
        /// </summary>
        public abstract void BeginTracking();

        /// <summary>
        /// Stops listening; called when it leaves LOCK or the world is cleared.
        /// </summary>
        public abstract void EndTracking();

        /// <summary>
        /// The PlayerPrefs key of its state.
        /// </summary>
        public string Key
        {
            get { return "Achievement." + ID; }
        }

        /// <summary>
        /// Read from PlayerPrefs each time. Setting it saves it; a state only moves forward
        /// (LOCK, ACHIEVED, REWARDED), so setting the same or an earlier state does nothing.
        /// Becoming ACHIEVED raises AchievementManager.Achieved; becoming REWARDED pays RewardCount
        /// coins and saves the Wallet.
        /// </summary>
        public STATE State
        {
            get
            {
                int saved = PlayerPrefs.GetInt(Key, (int)STATE.LOCK);
                if (saved <= (int)STATE.LOCK)
                    return STATE.LOCK;
                if (saved >= (int)STATE.REWARDED)
                    return STATE.REWARDED;
                return (STATE)saved;
            }
            set
            {
                STATE current = State;
                if (value > current)
                {
                    PlayerPrefs.SetInt(Key, (int)value);
                    PlayerPrefs.Save();
                    Debug.Log("Achievement " + ID + ": " + current + " -> " + value);
                    if (value == STATE.ACHIEVED)
                        AchievementManager.OnAchieved(this);

                    if (value == STATE.REWARDED)
                    {
                        Wallet.Gain("coin", RewardCount, "achievement");
                        Wallet.Save();
                    }
                }

                if (tracking && State != STATE.LOCK)
                {
                    tracking = false;
                    EndTracking();
                }
            }
        }
    }
}
