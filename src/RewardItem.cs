/// <summary>
/// What the reward popup shows: a reward's type, count and texts.
/// </summary>
public class RewardItem
{
    public REWARD_ITEM_TYPE Type;
    public int Count;
    public string Title = string.Empty;
    public string Description = string.Empty;
}
