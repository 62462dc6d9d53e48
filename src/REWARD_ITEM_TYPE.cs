/// <summary>
/// What a RewardItem gives: coins or one of the boosters and items.
/// </summary>
public enum REWARD_ITEM_TYPE
{
    COIN,
    LINER,
    BOMB,
    RAINBOW,
    TIME,
    MOVE,
    HAMMER,
    CROSS,
}
