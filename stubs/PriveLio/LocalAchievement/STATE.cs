// Stand-in for the PriveLio framework (PriveLio.LocalAchievement): where an achievement stands.
// The order matters: the saved value is the number, a state only moves forward, and the mission
// card shows its state objects by (int)state.
namespace PriveLio.LocalAchievement
{
    public enum STATE
    {
        LOCK,
        ACHIEVED,
        REWARDED,
    }
}
