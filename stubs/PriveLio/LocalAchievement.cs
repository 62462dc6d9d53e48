// Stand-in for the PriveLio framework (PriveLio.LocalAchievement), reached by its short name. Some
// game files name LocalAchievement.Achievement, .AchievementManager and .STATE through
// "using PriveLio;" alone, which Unity's old Mono compiler accepted and C# does not. This class
// gives those names for what those files do with them: Achievement is what every
// PriveLio.LocalAchievement.Achievement is (its State), AchievementManager is the manager itself
// under a second name, and STATE holds the states' values.
public static class LocalAchievement
{
    /// <summary>
    /// An achievement as these files use it: its state, read and set.
    /// </summary>
    public interface Achievement
    {
        PriveLio.LocalAchievement.STATE State { get; set; }
    }

    public abstract class AchievementManager : PriveLio.LocalAchievement.AchievementManager
    {
    }

    public static class STATE
    {
        public const PriveLio.LocalAchievement.STATE LOCK = PriveLio.LocalAchievement.STATE.LOCK;
        public const PriveLio.LocalAchievement.STATE ACHIEVED = PriveLio.LocalAchievement.STATE.ACHIEVED;
        public const PriveLio.LocalAchievement.STATE REWARDED = PriveLio.LocalAchievement.STATE.REWARDED;
    }
}
